using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigFindInLine {
        /// <summary>
        /// Minimalne podobieństwo frazy do fragmentu linii (0..1).
        /// </summary>
        public double MinAccuracy { get; set; }

        /// <summary>
        /// Frazy wyszukiwane w liniach.
        /// </summary>
        public List<OcrConfigFindInLineTerm> Terms { get; set; }

        /// <summary>
        /// Each child node is one phrase; the min-accuracy attribute is required and read with a
        /// decimal point.
        /// </summary>
        public OcrConfigFindInLine(XmlNode node) {
            XmlNode accuracy = node.Attributes.GetNamedItem("min-accuracy");
            if (accuracy == null) throw new System.Exception($"Brak definicji atrybutu 'min-accuracy' w węźle {node.Name}");
            this.MinAccuracy = double.Parse(accuracy.Value, CultureInfo.InvariantCulture);
            this.Terms = new List<OcrConfigFindInLineTerm>();
            foreach (XmlNode term in node.ChildNodes) {
                Terms.Add(new OcrConfigFindInLineTerm(term));
            }
        }

        /// <summary>
        /// Teksty fraz w kolejności z pliku.
        /// </summary>
        public List<string> ToStringList() {
            List<string> list = new List<string>();
            foreach (OcrConfigFindInLineTerm term in Terms) {
                list.Add(term.Term);
            }
            return list;
        }
    }

    public class OcrConfigFindInLineTerm {
        /// <summary>
        /// Szukana fraza.
        /// </summary>
        public string Term { get; set; }

        public OcrConfigFindInLineTerm(XmlNode node) {
            this.Term = node.InnerText;
        }
    }
}
