/*
 * Builds the payer tax-id search settings from one configuration XML node: a find-in-line
 * definition, a list of payer terms, a list of seller terms and a display color. The constructor
 * reads these parts in that order and throws on the first one missing, so no object is returned
 * with a part left null. Each term list holds one OcrConfigTerm per child node, in document order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigPayerTaxid {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine FindInLine { get; set; }

        /// <summary>
        /// Słowa opisujące nabywcę.
        /// </summary>
        public List<OcrConfigTerm> PayerTerms { get; set; }

        /// <summary>
        /// Słowa opisujące sprzedawcę.
        /// </summary>
        public List<OcrConfigTerm> SellerTerms { get; set; }

        /// <summary>
        /// Requires find-in-line, payer-terms, seller-terms and a color attribute.
        /// </summary>
        public OcrConfigPayerTaxid(XmlNode node) {
            // SelectSingleNode with a bare name is a relative XPath, so only a direct child of
            // node counts; if several match, the first is used.
            XmlNode item = node.SelectSingleNode("find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payer-taxid/find-in-line'");
            this.FindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("payer-terms");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payer-taxid/payer-terms'");
            this.PayerTerms = new List<OcrConfigTerm>();
            // An empty payer-terms element is allowed and gives an empty list.
            foreach (XmlNode child in item.ChildNodes) {
                PayerTerms.Add(new OcrConfigTerm(child));
            }

            item = node.SelectSingleNode("seller-terms");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payer-taxid/seller-terms'");
            this.SellerTerms = new List<OcrConfigTerm>();
            foreach (XmlNode child in item.ChildNodes) {
                SellerTerms.Add(new OcrConfigTerm(child));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            // FromHtml takes forms such as "#FF0000" or a color name such as "Red"; a string it
            // cannot read throws here.
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
