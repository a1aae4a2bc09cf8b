/*
 * Builds currency settings from an XML node in a fixed order: first the required find-in-line
 * child, then one OcrConfigDataTerms per child of the required find-currency-near element, and
 * last the required color attribute. Any missing piece throws, so construction stops at the first
 * gap.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigCurrency {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine FindInLine { get; set; }

        /// <summary>
        /// Define search near currencies.
        /// </summary>
        public List<OcrConfigDataTerms> FindCurrencyNear { get; set; }

        public OcrConfigCurrency(XmlNode node) {
            XmlNode item = node.SelectSingleNode("find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'currency/find-in-line'");
            this.FindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("find-currency-near");
            if (item == null) throw new System.Exception("Brak definicji węzła 'currency/find-currency-near'");
            this.FindCurrencyNear = new List<OcrConfigDataTerms>();
            // Each child node becomes one entry in document order, and an element with no children
            // leaves the list empty.
            foreach (XmlNode terms in item.ChildNodes) {
                FindCurrencyNear.Add(new OcrConfigDataTerms(terms));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            // FromHtml accepts text such as "#FF0000" or a known color name such as "Red".
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
