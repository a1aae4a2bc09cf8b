using System.Xml;

namespace OcrDocs {
    public class OcrConfigPattern {
        /// <summary>
        /// Wzorzec: format daty (DateTime.TryParseExact) albo wyrażenie regularne numeru konta.
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// The pattern is the node's text.
        /// </summary>
        public OcrConfigPattern(XmlNode node) {
            this.Pattern = node.InnerText;
        }
    }
}
