/*
 * Holds one phrase-search hit: the matched OcrString, its page index, and either a similarity
 * score or an OcrBlockDistance, depending on which constructor built it. GetNearest picks the hit
 * with the smallest block distance from a list of such hits.
 */
using System;
using System.Collections.Generic;

namespace OcrDocs
{
    public class OcrStringFindResult
    {
        
        private double accuracy;
        private OcrString @string;
        private OcrBlockDistance blockDistance;
        
        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        private string context;
        private int _pageIndex;

        public double Accuracy
        {
            get { return accuracy; }
            set { accuracy = value; }
        }

        public OcrString String
        {
            get { return @string; }
            set { @string = value; }
        }
       
        public OcrBlockDistance BlockDistance
        {
            get { return blockDistance; }
            set { blockDistance = value; }
        }

        public string Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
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
        /// Builds a score-based hit; BlockDistance stays null here, so such a result must not be
        /// passed to GetNearest.
        /// </summary>
        public OcrStringFindResult(OcrString ocrString, double accuracy, int pageIndex)
        {
            this.String = ocrString;
            this.Accuracy = accuracy;
            this.PageIndex = pageIndex;
        }

        /// <summary>
        /// Builds a distance-based hit; Accuracy keeps its default of 0.
        /// </summary>
        public OcrStringFindResult(OcrString ocrString, OcrBlockDistance blockDistance, int pageIndex)
        {
            this.String = ocrString;
            this.BlockDistance = blockDistance;
            this.PageIndex = pageIndex;
        }
        
        /// <summary>
        /// Keeps the first hit with the strictly smallest Distance, so on a tie the earlier entry
        /// wins. An empty list returns null. Every entry needs a non-null BlockDistance, or reading
        /// Distance throws a NullReferenceException. Example: distances 40, 12, 12 return the
        /// second entry.
        /// </summary>
        public static OcrStringFindResult GetNearest(List<OcrStringFindResult> results)
        {
            OcrStringFindResult nearest = null;
            foreach (OcrStringFindResult fr in results)
            {
                if (nearest == null || fr.BlockDistance.Distance < nearest.BlockDistance.Distance)
                {
                    nearest = fr;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Depends on String being set; a null String throws here.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", this.String.ToString());
        }

    }
}
