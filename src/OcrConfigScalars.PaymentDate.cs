/*
 * Reads payment-date settings from an XML node into three members: an OcrConfigFindInLine from the
 * find-in-line child, a list of OcrConfigDataTerms groups from the children of find-date-near, and
 * a Color from the color attribute. All three are required, and the first one found missing throws
 * with a message naming the payment-date path or the node.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigPaymentDate {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine FindInLine { get; set; }

        /// <summary>
        /// Define search near dates.
        /// </summary>
        public List<OcrConfigDataTerms> FindDateNear { get; set; }

        public OcrConfigPaymentDate(XmlNode node) {
            XmlNode item = node.SelectSingleNode("find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payment-date/find-in-line'");
            this.FindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("find-date-near");
            if (item == null) throw new System.Exception("Brak definicji węzła 'payment-date/find-date-near'");
            this.FindDateNear = new List<OcrConfigDataTerms>();
            foreach (XmlNode child in item.ChildNodes) {
                FindDateNear.Add(new OcrConfigDataTerms(child));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            // FromHtml takes text such as "#00FF00" or a known color name such as "Green".
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
