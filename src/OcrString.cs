using System;
using System.Linq;

namespace OcrDocs
{
    /// <summary>
    /// Słowo rozpoznane przez OCR.
    /// </summary>
    public class OcrString : OcrBlock
    {

        private string m_Content;
        private double m_Wc;
        private bool m_IsSpace;

        /// <summary>
        /// Treść słowa.
        /// </summary>
        public string Content
        {
            get => m_Content;
            set => m_Content = value;
        }

        /// <summary>
        /// Pewność rozpoznania słowa (atrybut WC).
        /// </summary>
        public double Wc
        {
            get => m_Wc;
            set => m_Wc = value;
        }

        /// <summary>
        /// Czy jest to odstęp między słowami.
        /// </summary>
        public bool IsSpace
        {
            get => m_IsSpace;
            set => m_IsSpace = value;
        }

        /// <summary>
        /// Tworzy słowo na stronie o podanym indeksie.
        /// </summary>
        /// <param name="pageIndex">Indeks strony.</param>
        public OcrString(int pageIndex)
        {
            this.PageIndex = pageIndex;
        }

        /// <summary>
        /// Podobieństwo słowa do podanego tekstu (0..1).
        /// </summary>
        public double SimilarTo(string value)
        {
            // A null or empty phrase or content scores 0 and is never compared.
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(this.Content)) return 0;
            // Case and surrounding whitespace are ignored, so OCR casing or padding does not lower
            // the score.
            int length = LevenshteinDistance.Compute(this.Content.ToLower().Trim(), value.ToLower().Trim());
            // The distance never exceeds the longer trimmed length, so scores run from 0 to 1. For
            // example, "kitten" against "sitting" has distance 3 and longer length 7, giving 1 -
            // 3/7 ≈ 0.57.
            return 1.0 - ((double)length / Math.Max(this.Content.Trim().Length, value.Trim().Length));
        }

        /// <summary>
        /// Zwraca treść słowa, <see cref="Content"/>.
        /// </summary>
        public override string ToString()
        {
            return this.Content;
        }

    }

}
