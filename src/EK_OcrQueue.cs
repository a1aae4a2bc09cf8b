/*
 * Data contract for one entry with a numeric document ID and document type and vehicle ID strings;
 * only the three [DataMember] properties are serialized, not their backing fields.
 */
using System.Runtime.Serialization;

namespace OcrDocs
{
    [DataContract]
    public class EK_OcrQueue
    {
        private int documentID;
        [DataMember]
        public int DocumentID
        {
            get { return documentID; }
            set { documentID = value; }
        }

        private string documentType;
        [DataMember]
        public string DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }

        private string vehicleID;
        [DataMember]
        public string VehicleID
        {
            get { return vehicleID; }
            set { vehicleID = value; }
        }


    }
}
