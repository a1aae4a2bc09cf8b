/*
 * Reads the required color attribute of a configuration XML node into a Color using
 * ColorTranslator.FromHtml, and throws an exception naming the node when the attribute is missing.
 */
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigBankAccount {
        /// <summary>
        /// Color for visual representation
        /// </summary>
        public Color Color { get; set; }

        public OcrConfigBankAccount(XmlNode node) {
            // Odczytanie koloru prezentacji.
            XmlNode color = node.Attributes.GetNamedItem("color");
            if (color == null) throw new System.Exception($"Brak definicji atrybutu 'color' w węźle {node.Name}");
            this.Color = ColorTranslator.FromHtml(color.Value);
        }
    }
}
