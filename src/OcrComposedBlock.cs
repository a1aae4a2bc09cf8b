using System.Collections.Generic;

namespace OcrDocs {
    /// <summary>
    /// Blok OCR pobrany jako złożenie kilku bloków tekstowych.
    /// </summary>
    public class OcrComposedBlock : OcrBlock {

        /// <summary>
        /// Kolekcja bloków tekstowych używanych do złożenia bloku
        /// </summary>
        public List<OcrTextBlock> TextBlocks { get; set; }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public OcrComposedBlock(int pageIndex) {
            // The list is created here so that callers can add text blocks straight away without a
            // null check.
            this.PageIndex = pageIndex;
            this.TextBlocks = new List<OcrTextBlock>();
        }
    }
}
