/*
 * Holds one line-level search hit: the matched OcrTextLine, its similarity score, the phrase
 * searched for and the page index. All four values are set by the single constructor and can be
 * changed afterwards through the properties.
 */
using System;

namespace OcrDocs
{
    public class OcrTextLineFindResult
    {
        private OcrTextLine textLine;
        private double accuracy;
        private string searchKeyword;
        private int _pageIndex;

        public OcrTextLine TextLine
        {
            get
            {
                return textLine;
            }
            set
            {
                textLine = value;
            }
        }

        /// <summary>
        /// Współczynnik dopasowania wyniku do poszukiwanej frazy
        /// </summary>
        public double Accuracy
        {
            get
            {
                return accuracy;
            }
            set
            {
                accuracy = value;
            }
        }

        /// <summary>
        /// Poszukiwana fraza
        /// </summary>
        public string SearchKeyword
        {
            get
            {
                return searchKeyword;
            }
            set
            {
                searchKeyword = value;
            }
        }

        /// <summary>
        /// Index strony zawierającej wyszukaną frazę
        /// </summary>
        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }
            set
            {
                _pageIndex = value;
            }
        }

        /// <summary>
        /// Nothing is checked here. A null line is stored as given.
        /// </summary>
        public OcrTextLineFindResult(OcrTextLine ocrTextLine, double accuracy, string searchKeyword, int pageIndex)
        {
            this.TextLine = ocrTextLine;
            this.Accuracy = accuracy;
            this.SearchKeyword = searchKeyword;
            this.PageIndex = pageIndex;
        }

        public override string ToString()
        {
            // Reads TextLine.ToString(), so a null TextLine throws a NullReferenceException. The
            // line's text is built with space entries as single blanks.
            return string.Format("SearchKeyword: {0}, TextLine: {1}", this.SearchKeyword, this.TextLine.ToString());
        }
    }
}
