/*
 * Holds one row of net, tax and gross totals for a single tax rate, read from the amounts table.
 */
namespace OcrDocs {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OcrDocUpload_TaxAmounts
    {
        
        /// <summary>
        /// Copied with Convert.ToString, so a DBNull cell becomes an empty string.
        /// </summary>
        private string TaxRateField;
        
        private decimal NettoField;
        
        private decimal VatField;
        
        /// <summary>
        /// Filled from the table's Brutto column.
        /// </summary>
        private decimal GrossField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TaxRate {
            get {
                return this.TaxRateField;
            }
            set {
                this.TaxRateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Netto {
            get {
                return this.NettoField;
            }
            set {
                this.NettoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Vat {
            get {
                return this.VatField;
            }
            set {
                this.VatField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Gross {
            get {
                return this.GrossField;
            }
            set {
                this.GrossField = value;
            }
        }
    }
}
