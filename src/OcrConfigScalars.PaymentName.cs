/*
 * Builds the payment-name settings from one configuration XML node: a find-in-line definition, the
 * list of payment terms and a display color, read in that order. A missing child or attribute
 * throws at once with a message naming it. Each child node of payment-terms becomes one
 * OcrConfigTerm, so an empty element gives an empty list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigPaymentName {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine FindInLine { get; set; }

        /// <summary>
        /// Nazwy form płatności.
        /// </summary>
        public List<OcrConfigTerm> PaymentTerms { get; set; }

        /// <summary>
        /// Requires find-in-line, payment-terms and a color attribute.
        /// </summary>
        public OcrConfigPaymentName(XmlNode node) {
            XmlNode item = node.SelectSingleNode("find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payment-name/find-in-line'");
            this.FindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("payment-terms");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payment-name/payment-terms'");
            this.PaymentTerms = new List<OcrConfigTerm>();
            foreach (XmlNode child in item.ChildNodes) {
                PaymentTerms.Add(new OcrConfigTerm(child));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            // A string FromHtml cannot read throws here, so a bad color fails while the
            // configuration loads.
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
