using System.Collections.Generic;

namespace OcrDocs
{
    /// <summary>
    /// Strona dokumentu. Zawiera bloki, linie, słowa i znaki.
    /// </summary>
    public class OcrPage
    {
        /// <summary>
        /// Identyfikator strony dokumentu.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Wysokość strony w pikselach jako odezwierciedlenie pionowej rozdzielczości.
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// Szerokość strony w pikselach jako odezwierciedlenie poziomej rozdzielczości.
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// Bloki na stronie.
        /// </summary>
        public List<OcrComposedBlock> ComposedBlocks { get; set; }
        /// <summary>
        /// Nazwa pliku obrazu strony.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Starts with an empty block list so callers can add blocks without a null check.
        /// </summary>
        public OcrPage()
        {
            this.ComposedBlocks = new List<OcrComposedBlock>();
        }
    }
}
