/*
 * Packages one OCR-processed document into a DataContract object graph for upload: header fields
 * that callers set directly, plus lists that LoadOcrResult builds from an OCR result, a table of
 * tax amounts, the source page images and collected warning text. Each call to LoadOcrResult
 * replaces TaxAmounts, OcrScalars, OcrTaxAmounts, Pages and Warnings with new lists, so a second
 * call overwrites them rather than appending. Every recognised value carries its text, a hex
 * colour taken from the pen assigned to its field type, and the word boxes it was read from. Pages
 * carry each image as Base64-encoded JPEG bytes.
 */
namespace OcrDocs {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Text;
    
    
    /// <summary>
    /// Only members marked DataMember are serialized, and every public property here carries the
    /// mark. Null strings and lists are therefore still sent as empty or null entries.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OcrDocUpload
    {
        
        private int DocumentIdField;
        
        private bool SkipDocumentField;
        
        private int CompanyIdField;
        
        private int CompanyNumberField;
        
        private string DocumentTypeField;
        
        private string InvoiceNoField;
        
        private string TaxidField;
        
        /// <summary>
        /// Dates are plain strings, and this class neither parses nor checks their format.
        /// </summary>
        private string IssueDateField;
        
        private string SaleDateField;
        
        private string ReceiptDateField;
        
        private string PayemntTermField;
        
        private string PayemntMethodField;
        
        private string BankAccountNoField;
        
        private string CurrencyField;
        
        /// <summary>
        /// The rate is kept as text, unlike the decimal Netto, Vat and Gross amounts.
        /// </summary>
        private string CurrencyRateField;
        
        private string CommentsField;
        
        private int VehicleIDField;
        
        private global::System.Collections.Generic.List<OcrDocUpload_TaxAmounts> TaxAmountsField;
        
        private global::System.Collections.Generic.List<OcrDocUpload_Scalar> m_OcrScalars;
        
        /// <summary>
        /// Backs the property OcrTaxAmounts, so the serialized name differs from this field's name.
        /// </summary>
        private global::System.Collections.Generic.List<OcrDocUpload_TaxRate> m_OcrTaxRates;
        
        private global::System.Collections.Generic.List<OcrDocUpload_Page> m_Pages;
        
        private global::System.Collections.Generic.List<string> WarningsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int DocumentId {
            get {
                return this.DocumentIdField;
            }
            set {
                this.DocumentIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SkipDocument {
            get {
                return this.SkipDocumentField;
            }
            set {
                this.SkipDocumentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                this.CompanyIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyNumber {
            get {
                return this.CompanyNumberField;
            }
            set {
                this.CompanyNumberField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DocumentType {
            get {
                return this.DocumentTypeField;
            }
            set {
                this.DocumentTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InvoiceNo {
            get {
                return this.InvoiceNoField;
            }
            set {
                this.InvoiceNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Taxid {
            get {
                return this.TaxidField;
            }
            set {
                this.TaxidField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string IssueDate {
            get {
                return this.IssueDateField;
            }
            set {
                this.IssueDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SaleDate {
            get {
                return this.SaleDateField;
            }
            set {
                this.SaleDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ReceiptDate {
            get {
                return this.ReceiptDateField;
            }
            set {
                this.ReceiptDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PayemntTerm {
            get {
                return this.PayemntTermField;
            }
            set {
                this.PayemntTermField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PayemntMethod {
            get {
                return this.PayemntMethodField;
            }
            set {
                this.PayemntMethodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BankAccountNo {
            get {
                return this.BankAccountNoField;
            }
            set {
                this.BankAccountNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Currency {
            get {
                return this.CurrencyField;
            }
            set {
                this.CurrencyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CurrencyRate {
            get {
                return this.CurrencyRateField;
            }
            set {
                this.CurrencyRateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comments {
            get {
                return this.CommentsField;
            }
            set {
                this.CommentsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VehicleID {
            get {
                return this.VehicleIDField;
            }
            set {
                this.VehicleIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<OcrDocUpload_TaxAmounts> TaxAmounts {
            get {
                return this.TaxAmountsField;
            }
            set {
                this.TaxAmountsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<OcrDocUpload_Scalar> OcrScalars {
            get {
                return this.m_OcrScalars;
            }
            set {
                this.m_OcrScalars = value;
            }
        }
        
        /// <summary>
        /// The contract uses the property name OcrTaxAmounts even though the items are
        /// OcrDocUpload_TaxRate groups. Renaming the property changes what receivers see.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<OcrDocUpload_TaxRate> OcrTaxAmounts {
            get {
                return this.m_OcrTaxRates;
            }
            set {
                this.m_OcrTaxRates = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<OcrDocUpload_Page> Pages {
            get {
                return this.m_Pages;
            }
            set {
                this.m_Pages = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<string> Warnings {
            get {
                return this.WarningsField;
            }
            set {
                this.WarningsField = value;
            }
        }
        
        /// <summary>
        /// Fills only the five list properties, and leaves the header values such as DocumentId or
        /// InvoiceNo as they were. Every argument is dereferenced, so none may be null. The
        /// warnings builder is read, never cleared.
        /// </summary>
        public void LoadOcrResult(OcrResult ocrResult, OcrDocument ocrDoc, SourceDocument srcDoc, DataTable dtAmounts, Dictionary<OcrFields, Pen> fieldPens, StringBuilder warnings)
        {
            /// Kwoty netto/vat/brutto.
            TaxAmounts = new List<OcrDocUpload_TaxAmounts>();
			// Each row needs TaxRate, Netto, Vat and Brutto columns. Brutto feeds Gross.
			// Convert.ToDecimal throws on a DBNull cell, while Convert.ToString turns DBNull into
			// an empty rate. String cells are parsed with the current culture.
			foreach (DataRow dr in dtAmounts.Rows)
			{
				OcrDocUpload_TaxAmounts taxAmounts = new OcrDocUpload_TaxAmounts();
				taxAmounts.TaxRate = Convert.ToString(dr["TaxRate"]);
				taxAmounts.Netto = Convert.ToDecimal(dr["Netto"]);
				taxAmounts.Vat = Convert.ToDecimal(dr["Vat"]);
				taxAmounts.Gross = Convert.ToDecimal(dr["Brutto"]);
				TaxAmounts.Add(taxAmounts);
			}
            /// Listy ocr skalarnych.
            OcrScalars = new List<OcrDocUpload_Scalar>();
			// Produces one scalar per extracted field, named by the key's ToString(), in the
			// dictionary's enumeration order.
			foreach (OcrFields key in ocrResult.Scalars.Keys)
			{
				OcrExtractedData ocrData = ocrResult.Scalars[key];
				OcrDocUpload_Scalar scalar = new OcrDocUpload_Scalar();
				// The page comes from the single FromString, while the boxes below come from the
				// FromStrings list.
				scalar.PageIndex = ocrData.FromString.PageIndex;
				scalar.Name = key.ToString();
				scalar.Value = ocrData.Data.ToString();
				// A field type with no pen leaves Color null instead of defaulting to some colour.
				if (fieldPens.ContainsKey(ocrData.FieldType))
				{
					Color color = fieldPens[ocrData.FieldType].Color;
					// Alpha is dropped. For example, R=255, G=128, B=0 gives "#FF8000".
					scalar.Color = "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
				}
				scalar.Strings = new List<OcrDocUpload_String>();
				// Copies each source word with its box in the OCR page's pixel coordinates, so the
				// receiver can highlight it on the page image.
				foreach (OcrString fromString in ocrData.FromStrings)
				{
					OcrDocUpload_String str = new OcrDocUpload_String();
					str.Value = fromString.Content;
					str.HPos = fromString.HPos;
					str.VPos = fromString.VPos;
					str.Width = fromString.Width;
					str.Height = fromString.Height;
					scalar.Strings.Add(str);
				}
				OcrScalars.Add(scalar);
			}
            /// Listy ocr dla stawek VAT.
            OcrTaxAmounts = new List<OcrDocUpload_TaxRate>();
			// Produces one group per Amounts key. Each extracted amount in it becomes a scalar
			// named by its Context, not by its field type as in the loop above.
			foreach (string key in ocrResult.Amounts.Keys)
			{
				List<OcrExtractedData> ocrDatas = ocrResult.Amounts[key];
				OcrDocUpload_TaxRate taxrate = new OcrDocUpload_TaxRate();
				taxrate.Amounts = new List<OcrDocUpload_Scalar>();
				taxrate.Name = key;
				foreach (OcrExtractedData ocrData in ocrDatas)
				{
					OcrDocUpload_Scalar scalar = new OcrDocUpload_Scalar();
					scalar.PageIndex = ocrData.FromString.PageIndex;
					scalar.Name = ocrData.Context;
					scalar.Value = ocrData.Data.ToString();
					if (fieldPens.ContainsKey(ocrData.FieldType))
					{
						Color color = fieldPens[ocrData.FieldType].Color;
						scalar.Color = "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
					}
					scalar.Strings = new List<OcrDocUpload_String>();
					foreach (OcrString fromString in ocrData.FromStrings)
					{
						OcrDocUpload_String str = new OcrDocUpload_String();
						str.Value = fromString.Content;
						str.HPos = fromString.HPos;
						str.VPos = fromString.VPos;
						str.Width = fromString.Width;
						str.Height = fromString.Height;
						scalar.Strings.Add(str);
					}
					taxrate.Amounts.Add(scalar);
				}
				OcrTaxAmounts.Add(taxrate);
			}
            /// Strony.
            int pageIndex = 0;
            Pages = new List<OcrDocUpload_Page>();
			foreach (OcrPage page in ocrDoc.Pages)
			{
				byte[] bufor = null;
				// The cache subfolder beside the executable serves as scratch space for converted
				// images.
				string cacheDir = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "cache");
				string ext = Path.GetExtension(srcDoc.Pages[pageIndex].FileName).TrimStart('.');
				// The test ignores case, so "scan.JPG" and "a.jpeg" are read unchanged. Any other
				// extension, such as "png" or "tif", is converted to JPEG first.
				if (ext.ToLower() != "jpg" && ext.ToLower() != "jpeg")
				{
					// The temporary name reuses the source file's base name with a .jpg extension
					// inside the cache folder.
					string fileName = Path.Combine(cacheDir, Path.GetFileNameWithoutExtension(srcDoc.Pages[pageIndex].FileName)) + ".jpg";
					JpgEncoder.ConvertToJpg(srcDoc.Pages[pageIndex].FileName, fileName, 50, 1920);
					// The converted bytes are held in memory, and the temporary file is deleted at
					// once.
					bufor = File.ReadAllBytes(fileName);
					File.Delete(fileName);
				} 
				else 
				{
					bufor = File.ReadAllBytes(srcDoc.Pages[pageIndex].FileName);
				}
				OcrDocUpload_Page upPage = new OcrDocUpload_Page();
				// The post-increment must stay after every srcDoc.Pages[pageIndex] lookup in this
				// iteration. Otherwise the next page would read the wrong source file.
				upPage.Index = pageIndex++;
                // Both branches yield JPEG bytes, so the type is fixed.
                upPage.FileType = "jpg";
				// The size comes from the OCR page, the space the word boxes are measured in, not
				// from the encoded image.
				upPage.Width = page.Width;
				upPage.Height = page.Height;
				upPage.Content = Convert.ToBase64String(bufor);
				Pages.Add(upPage);
			}
            /// Warnings.
            Warnings = new List<string>();
            // An empty builder leaves an empty list, not null. For example, "# No date\r\n## Low
            // score\n" is trimmed and split into "# No date\r" and "## Low score". Trimming both
            // lines and stripping leading '#' and spaces then yields "No date" and "Low score". A
            // blank inner line would become an empty entry.
            if (warnings.Length>0) 
            {
                string[] lines = warnings.ToString().Trim().Split('\n');
                foreach (string line in lines)
                    Warnings.Add(line.Trim().TrimStart('#',' '));
            }
        }
    }
}
