/*
 * Holds one page of the upload: its position, the OCR page's pixel size, a file-type tag and the
 * image bytes as Base64 text.
 */
namespace OcrDocs {
    using System;
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OcrDocUpload_Page
    {
        
        /// <summary>
        /// LoadOcrResult sets this from a counter starting at 0 in OCR page order.
        /// </summary>
        private int IndexField;
        
        /// <summary>
        /// Width and Height are copied from the OCR page rather than measured from Content. They
        /// match the coordinate space of the word boxes.
        /// </summary>
        private int WidthField;
        
        private int HeightField;
        
        /// <summary>
        /// LoadOcrResult always sets "jpg", whatever the source file's format was.
        /// </summary>
        private string FileTypeField;
        
        /// <summary>
        /// Holds the page's image bytes encoded as Base64 text.
        /// </summary>
        private string ContentField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Index {
            get {
                return this.IndexField;
            }
            set {
                this.IndexField = value;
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileType {
            get {
                return this.FileTypeField;
            }
            set {
                this.FileTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Content {
            get {
                return this.ContentField;
            }
            set {
                this.ContentField = value;
            }
        }
    }
}
