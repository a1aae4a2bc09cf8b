using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace OcrDocs {
    /// <summary>
    /// Konfiguracja programu.
    /// </summary>
    public class OcrConfig {
        /// <summary>
        /// Kolor do zaznaczania obszarów na masce
        /// </summary>
        public Color SelectionColor { get; set; }
        /// <summary>
        /// Konfiguracja kwot.
        /// </summary>
        public OcrConfigAmounts Amounts { get; set; }
        /// <summary>
        /// Konfiguracja skalarów.
        /// </summary>
        public OcrConfigScalars Scalars { get; set; }

        /// <summary>
        /// Konfiguracja wzorców dat.
        /// </summary>
        public List<OcrConfigPattern> DatePatterns { get; set; }

        /// <summary>
        /// Konfiguracja wzorców numerów kont bankowych.
        /// </summary>
        public List<OcrConfigPattern> BankAccountNumberPatterns { get; set; }

        #region singleton pattern

        private static OcrConfig config;
        public static OcrConfig Config { get => config; set => config = value; }

        /// <summary>
        /// Załadowanie konfiguracji o wybranego pliku XML.
        /// </summary>
        /// <param name="fileName">Nazwa pliku XML z danymi.</param>
        public static OcrConfig Load(string fileName) {
            // Any missing node or attribute throws and leaves the caller with no configuration at
            // all; the static Config is not set here.
            OcrConfig config = new OcrConfig();
            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(fileName);

            // Kolekcja kwot.
            XmlNode node = xdoc.DocumentElement.SelectSingleNode("amounts");
            if (node == null) throw new System.Exception("Brak definicji węzła 'amounts'");
            config.Amounts = new OcrConfigAmounts(node);

            // Kolekcja skalarów.
            node = xdoc.DocumentElement.SelectSingleNode("scalars");
            if (node == null) throw new System.Exception("Brak definicji węzła 'scalars'");
            config.Scalars = new OcrConfigScalars(node);

            // Kolekcja wzorców dat.
            config.DatePatterns = new List<OcrConfigPattern>();
            node = xdoc.DocumentElement.SelectSingleNode("date-patterns");
            if (node == null) throw new System.Exception("Brak definicji węzła 'date-patterns'");
            // Every child node, including comments and text nodes, is passed to OcrConfigPattern,
            // so whitespace or XML comments inside the list become entries.
            foreach (XmlNode child in node.ChildNodes) {
                config.DatePatterns.Add(new OcrConfigPattern(child));
            }
            // Kolekcja wzorców numerów kont bankowych.
            config.BankAccountNumberPatterns = new List<OcrConfigPattern>();
            node = xdoc.DocumentElement.SelectSingleNode("bank-account-number-patterns");
            if (node == null) throw new System.Exception("Brak definicji węzła 'bank-account-number-patterns'");
            foreach (XmlNode child in node.ChildNodes) {
                config.BankAccountNumberPatterns.Add(new OcrConfigPattern(child));
            }

            // Odczytanie kolor zaznaczenia na obrazie
            XmlNode item = xdoc.DocumentElement.Attributes.GetNamedItem("selection-color");
            if (item == null) throw new System.Exception($"Brak definicji atrybutu 'selection-color' w węźle {xdoc.DocumentElement.Name}");
            // FromHtml accepts forms such as "#FF0000" or known colour names; an unreadable value
            // throws.
            config.SelectionColor = ColorTranslator.FromHtml(item.Value);
            return config;
        }
        #endregion
    }
}
