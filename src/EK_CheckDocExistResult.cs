/*
 * Data contract with a single serialized Exists flag, stored in a private backing field.
 */
using System.Runtime.Serialization;


namespace OcrDocs
{
    [DataContract]
    internal class EK_CheckDocExistResult
    {
        private bool exists;
        [DataMember]
        public bool Exists
        {
            get { return exists; }
            set { exists = value; }
        }

    }
}
