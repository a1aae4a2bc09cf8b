/*
 * Reads the amounts section of the OCR configuration from an XML node: the find-in-lines child
 * becomes the searched phrases and four attributes become display colours. Any missing part throws
 * during construction, so a built object has every property set.
 */
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    public class OcrConfigAmounts {
        public Color NettoColor { get; set; }
        public Color VatColor { get; set; }
        public Color GrossColor { get; set; }
        public Color TaxRateColor { get; set; }

        /// <summary>
        /// Stawki VAT wyszukiwane w liniach podsumowania.
        /// </summary>
        public OcrConfigFindInLine FindInLines { get; set; }

        /// <summary>
        /// Requires the find-in-lines child and the four colour attributes.
        /// </summary>
        public OcrConfigAmounts(XmlNode node) {
            // The path is relative to node, so find-in-lines must be a direct child.
            XmlNode item = node.SelectSingleNode("find-in-lines");
            // The child is checked before the colours, so a node missing both reports the child.
            if (item == null) throw new System.Exception("Brak definicji węzła 'amounts/find-in-lines'");
            this.FindInLines = new OcrConfigFindInLine(item);

            // Odczytanie kolorów prezentacji.
            this.NettoColor = ReadColor(node, "netto-color");
            this.VatColor = ReadColor(node, "vat-color");
            this.GrossColor = ReadColor(node, "gross-color");
            this.TaxRateColor = ReadColor(node, "tax-rate-color");
        }

        private static Color ReadColor(XmlNode node, string name) {
            XmlNode color = node.Attributes.GetNamedItem(name);
            if (color == null) throw new System.Exception($"Brak definicji atrybutu '{name}' w węźle {node.Name}");
            // Values are HTML colour forms such as #RRGGBB or a colour name.
            return ColorTranslator.FromHtml(color.Value);
        }
    }
}
