using System.Globalization;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigTerm {
        /// <summary>
        /// Szukane słowo.
        /// </summary>
        public string Term { get; set; }

        /// <summary>
        /// Minimalne podobieństwo słowa (0..1).
        /// </summary>
        public double MinAccuracy { get; set; }

        /// <summary>
        /// The term is the node's text; the min-accuracy attribute is required and read with a
        /// decimal point.
        /// </summary>
        public OcrConfigTerm(XmlNode node) {
            XmlNode accuracy = node.Attributes.GetNamedItem("min-accuracy");
            if (accuracy == null) throw new System.Exception($"Brak definicji atrybutu 'min-accuracy' w węźle {node.Name}");
            this.MinAccuracy = double.Parse(accuracy.Value, CultureInfo.InvariantCulture);
            this.Term = node.InnerText;
        }
    }
}
