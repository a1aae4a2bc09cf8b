/*
 * Holds one OCR word as sent in an upload: its text and its rectangle on the page image.
 */
namespace OcrDocs {
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OcrDocUpload_String
    {
        
        private string ValueField;
        
        /// <summary>
        /// HPos is the horizontal and VPos the vertical position. Both are copied unchanged from
        /// the OCR string in the OCR page's pixel coordinates.
        /// </summary>
        private int HPosField;
        
        private int VPosField;
        
        /// <summary>
        /// Width and Height give the box size in the same pixel units as the position.
        /// </summary>
        private int WidthField;
        
        private int HeightField;
        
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
        public int HPos {
            get {
                return this.HPosField;
            }
            set {
                this.HPosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int VPos {
            get {
                return this.VPosField;
            }
            set {
                this.VPosField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Width {
            get {
                return this.WidthField;
            }
            set {
                this.WidthField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Height {
            get {
                return this.HeightField;
            }
            set {
                this.HeightField = value;
            }
        }
    }
}
