/*
 * Groups the extracted amounts found for one tax rate.
 */
namespace OcrDocs {
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OcrDocUpload_TaxRate
    {
        
        /// <summary>
        /// Set to the key of the OCR result's Amounts dictionary.
        /// </summary>
        private string NameField;

        /// <summary>
        /// Each entry is named by its extraction context.
        /// </summary>
        private global::System.Collections.Generic.List<OcrDocUpload_Scalar> AmountsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<OcrDocUpload_Scalar> Amounts {
            get {
                return this.AmountsField;
            }
            set {
                this.AmountsField = value;
            }
        }
    }
}
