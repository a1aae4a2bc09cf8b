using System;
using System.Linq;

namespace OcrDocs
{
    /// <summary>
    ///  表示一个OCR字符串。
    /// </summary>
    public class OcrString : OcrBlock
    {

        private string m_Content;
        private double m_Wc;
        private bool m_IsSpace;

        /// <summary>
        ///   获取或设置字符串内容。
        /// </summary>
        public string Content
        {
            get => m_Content;
            set => m_Content = value;
        }

        /// <summary>
        ///   获取或设置一个字符串的置信度。
        /// </summary>
        public double Wc
        {
            get => m_Wc;
            set => m_Wc = value;
        }

        /// <summary>
        ///  获取或设置一个值，指示是否是一个空值。
        /// </summary>
        public bool IsSpace
        {
            get => m_IsSpace;
            set => m_IsSpace = value;
        }

        /// <summary>
        ///  使用指定的索引初始化新的 <see cref="OcrString"/> .
        /// </summary>
        /// <param name="pageIndex">pageIndex</param>
        public OcrString(int pageIndex)
        {
            this.PageIndex = pageIndex;
        }

        /// <summary>
        /// 计算与指定字符的相似度。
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
        ///  获取表示对象的字符串 <see cref="Content"/>.
        /// </summary>
        public override string ToString()
        {
            return this.Content;
        }

    }

}
