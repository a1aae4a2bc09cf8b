namespace OcrDocs {
    /// <summary>
    /// Przechowuje informacje o skali obrazu.
    /// </summary>
    public class ImageScaleFactor {
        /// <summary>
        /// Skala obrazu.
        /// </summary>
        public double ScaleFactor { get; set; }
        /// <summary>
        /// Odwrotność skali obrazu.
        /// </summary>
        public double ScaleFactorRev { get; set; }
        /// <summary>
        /// Przesunięcie obrazu w osi X.
        /// </summary>
        public int XOffset { get; set; }
        /// <summary>
        /// Przesunięcie obrazu w osi Y.
        /// </summary>
        public int YOffset { get; set; }
    }
}
