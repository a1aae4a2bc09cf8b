/*
 * Holds the text lines of one block on a page. The constructor records the page index, inherited
 * from OcrBlock, and starts with an empty, non-null line list.
 */
using System.Collections.Generic;

namespace OcrDocs
{
    public class OcrTextBlock : OcrBlock
    {
        private List<OcrTextLine> textLines;

        public List<OcrTextLine> TextLines
        {
            get
            {
                return textLines;
            }
            set
            {
                textLines = value;
            }
        }

        public OcrTextBlock(int pageIndex)
        {
            this.PageIndex = pageIndex;
            TextLines = new List<OcrTextLine>();
        }
        
    }
}
