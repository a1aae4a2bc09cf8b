using System.Collections.Generic;

namespace OcrDocs
{
    public class OcrResult
    {
        /// <summary>
        /// Holds one value per field kind; adding a second value for the same kind through Add
        /// throws.
        /// </summary>
        private Dictionary<OcrFields, OcrExtractedData> scalars;
        /// <summary>
        /// Amount lists keyed by name, each meant for SortDataAsDecimal.
        /// </summary>
        private Dictionary<string, List<OcrExtractedData>> amounts;

        /// <summary>
        /// Gets or sets list of OcrExtractedData.
        /// </summary>
        public Dictionary<OcrFields, OcrExtractedData> Scalars { get => scalars; set => scalars = value; }

        /// <summary>
        /// Gets or sets list of amounts.
        /// </summary>
        public Dictionary<string, List<OcrExtractedData>> Amounts { get => amounts; set => amounts = value; }
    }
}
