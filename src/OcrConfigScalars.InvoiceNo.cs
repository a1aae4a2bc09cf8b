using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigInvoiceNo {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine PrimaryFindInLine { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine SecondaryFindInLine { get; set; }

        /// <summary>
        /// Słowa opisujące numer faktury, szukane na lewo od numeru.
        /// </summary>
        public List<OcrConfigTerm> InvoiceTerms { get; set; }

        /// <summary>
        /// Słowa nagłówka numeru faktury, szukane nad numerem.
        /// </summary>
        public List<OcrConfigTerm> InvoiceNoTerms { get; set; }

        /// <summary>
        /// Requires primary-find-in-line, secondary-find-in-line, invoice-terms, invoice-no-terms and a color attribute.
        /// </summary>
        public OcrConfigInvoiceNo(XmlNode node) {
            XmlNode item = node.SelectSingleNode("primary-find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'invoice-no/primary-find-in-line'");
            this.PrimaryFindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("secondary-find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'invoice-no/secondary-find-in-line'");
            this.SecondaryFindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("invoice-terms");
            if (item == null) throw new System.Exception("Brak definicji węzła 'invoice-no/invoice-terms'");
            this.InvoiceTerms = new List<OcrConfigTerm>();
            foreach (XmlNode child in item.ChildNodes) {
                InvoiceTerms.Add(new OcrConfigTerm(child));
            }

            item = node.SelectSingleNode("invoice-no-terms");
            if (item == null) throw new System.Exception("Brak definicji węzła 'invoice-no/invoice-no-terms'");
            this.InvoiceNoTerms = new List<OcrConfigTerm>();
            foreach (XmlNode child in item.ChildNodes) {
                InvoiceNoTerms.Add(new OcrConfigTerm(child));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
