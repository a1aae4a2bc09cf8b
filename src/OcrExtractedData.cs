using System;
using System.Collections.Generic;
using System.Linq;

namespace OcrDocs
{
    /// <summary>
    /// One recognised value with the lines it was read from; Data is untyped, so each reader must
    /// know what FieldType implies.
    /// </summary>
    public class OcrExtractedData
    {
        private object data;
        private OcrString fromString;
        private string extra;
        private string context;
        private OcrFields fieldType;
        private List<OcrString> fromStrings;

        /// <summary>
        /// Gets or sets data for the Data.
        /// </summary>
        public object Data { get => data; set => data = value; }
    
        /// <summary>
        /// Gets or sets value of the FromString.
        /// </summary>
        public OcrString FromString { get => fromString; set => fromString = value; }

        /// <summary>
        /// Label of the field as printed on the document when a regex found it; null otherwise.
        /// </summary>
        public string Extra { get => extra; set => extra = value; }

        public string Context { get => context; set => context = value; }

        /// <summary>
        /// Gets or sets value of the string type.
        /// </summary>
        public OcrFields FieldType { get => fieldType; set => fieldType = value; }

        /// <summary>
        /// Gets or sets strings from where to obtain value.
        /// </summary>
        public List<OcrString> FromStrings { get => fromStrings; set => fromStrings = value; }

        /// <summary>
        /// Initializes a new instance of the OcrExtractedData class.
        /// </summary>
        /// <param name="data">Data to fill.</param>
        /// <param name="fromString">String from which data received.</param>
        /// <param name="fieldType">String type.</param>
        public OcrExtractedData (object data, OcrString fromString, OcrFields fieldType)
        {
            Data = data;
            FromString = fromString;
            FieldType = fieldType;
            FromStrings = new List<OcrString>();
            // FromStrings always starts with the constructor's line, so it is never empty after
            // construction, though the entry may be null if null was passed.
            FromStrings.Add(fromString);
        }

        /// <summary>
        /// Initializes a new instance of the OcrExtractedData class.
        /// </summary>
        /// <param name="data">Data to fill.</param>
        /// <param name="fromString">String from which data received.</param>
        /// <param name="fieldType">String type.</param>
        /// <param name="extra">Describtion of field if regex used. It is used as field name in readed document.</param>
        public OcrExtractedData(object data, OcrString fromString, string extra, OcrFields fieldType)
        {
            Data = data;
            FromString = fromString;
            FieldType = fieldType;
            FromStrings = new List<OcrString>();
            FromStrings.Add(fromString);
            // Extra is set only here; the other constructor leaves it null.
            Extra = extra;
        }

        /// <summary>
        /// Sorts value list.
        /// </summary>
        /// <param name="list">List to sort.</param>
        public static void SortDataAsDecimal(List<OcrExtractedData> list)
        {
            // List.Sort is not stable, so entries with equal amounts may come out in any order.
            list.Sort(new Comparison<OcrExtractedData>(delegate (OcrExtractedData x, OcrExtractedData y)
            {
                // Data must hold a boxed decimal in every element; any other type throws
                // InvalidCastException during the sort. Returning -1 when x is larger puts the
                // largest amount first, e.g. 12.50, 7, 0.30.
                if ((decimal)x.Data == (decimal)y.Data)
                    return 0;
                else if (((decimal)x.Data) > ((decimal)y.Data))
                    return -1;
                else
                    return 1;
            }));

        }
    }
}
