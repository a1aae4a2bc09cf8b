/*
 * Holds one recognised value with its display colour and the OCR words it came from. LoadOcrResult
 * uses it for both scalar fields and the amounts inside each tax-rate group.
 */
namespace OcrDocs {
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OcrDocUpload_Scalar
    {
        
        /// <summary>
        /// For scalar fields this is the field key's text. For tax-rate amounts it is the extracted
        /// data's Context.
        /// </summary>
        private string NameField;
        
        /// <summary>
        /// Holds the extracted data converted with ToString(), so its format follows that data's
        /// own type and culture.
        /// </summary>
        private string ValueField;
        
        private int PageIndexField;
        
        /// <summary>
        /// Either "#RRGGBB" built from the field's pen, or null when the field type has no pen.
        /// </summary>
        private string ColorField;
        
        /// <summary>
        /// Lists the words the value was read from, each with its box on the page.
        /// </summary>
        private global::System.Collections.Generic.List<OcrDocUpload_String> StringsField;
        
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
        public string Value {
            get {
                return this.ValueField;
            }
            set {
                this.ValueField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PageIndex {
            get {
                return this.PageIndexField;
            }
            set {
                this.PageIndexField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Color {
            get {
                return this.ColorField;
            }
            set {
                this.ColorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Collections.Generic.List<OcrDocUpload_String> Strings {
            get {
                return this.StringsField;
            }
            set {
                this.StringsField = value;
            }
        }
    }
}
