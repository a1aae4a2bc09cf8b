/*
 * Builds issue-date settings from an XML node. The find-in-line child becomes an
 * OcrConfigFindInLine, each child of find-date-near becomes an OcrConfigDataTerms group, and the
 * node's color attribute becomes the display Color. Children are read before the attribute, so a
 * node that lacks both find-in-line and color reports the missing find-in-line first.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigIssueDate {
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

        public OcrConfigIssueDate(XmlNode node) {
            XmlNode item = node.SelectSingleNode("find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'issue-date/find-in-line'");
            this.FindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("find-date-near");
            if (item == null) throw new System.Exception("Brak definicji węzła 'issue-date/find-date-near'");
            this.FindDateNear = new List<OcrConfigDataTerms>();
            // Each child node yields one group in document order; an empty find-date-near leaves
            // FindDateNear empty, and the constructor still succeeds.
            foreach (XmlNode terms in item.ChildNodes) {
                FindDateNear.Add(new OcrConfigDataTerms(terms));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
