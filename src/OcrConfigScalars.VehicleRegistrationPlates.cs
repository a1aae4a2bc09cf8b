/*
 * Builds the vehicle registration plate settings from one configuration XML node. It reads a
 * find-in-line definition, a list of OcrConfigDataTerms from the children of
 * find-vehicle-registration-plates-near, and a display color. The three parts are read in that
 * order, and the first one missing throws with a message naming it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigVehicleRegistrationPlates {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Find inline definition.
        /// </summary>
        public OcrConfigFindInLine FindInLine { get; set; }

        /// <summary>
        /// Define search near vehicle registration plates.
        /// </summary>
        public List<OcrConfigDataTerms> FindVehicleRegistrationPlatesNear { get; set; }

        /// <summary>
        /// Requires find-in-line, find-vehicle-registration-plates-near and a color attribute.
        /// </summary>
        public OcrConfigVehicleRegistrationPlates(XmlNode node) {
            // Lookups use relative XPath names, so only direct children of node count.
            XmlNode item = node.SelectSingleNode("find-in-line");
            if (item == null) throw new System.Exception("Brak definicji węzła 'vehicle-registration-plates/find-in-line'");
            this.FindInLine = new OcrConfigFindInLine(item);

            item = node.SelectSingleNode("find-vehicle-registration-plates-near");
            if (item == null) throw new System.Exception("Brak definicji węzła 'vehicle-registration-plates/find-vehicle-registration-plates-near'");
            this.FindVehicleRegistrationPlatesNear = new List<OcrConfigDataTerms>();
            // One entry per child node in document order; an empty element gives an empty list.
            foreach (XmlNode child in item.ChildNodes) {
                FindVehicleRegistrationPlatesNear.Add(new OcrConfigDataTerms(child));
            }

            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            // An unreadable color string throws here.
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
