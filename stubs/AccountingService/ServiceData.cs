// Stands in for the accounting service that the program registers documents with: its data file
// (service.json) and the JSON shapes the program reads and sends.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace OcrDocs.AccountingService
{
    [DataContract]
    internal class ServiceData
    {
        [DataMember(Order = 0)] public List<User> Users { get; set; }
        [DataMember(Order = 1)] public List<Company> Companies { get; set; }
        [DataMember(Order = 2)] public List<CompanyItems<Vehicle>> Vehicles { get; set; }
        [DataMember(Order = 3)] public List<CompanyItems<QueueItem>> Queue { get; set; }

        public static T Read<T>(byte[] json)
        {
            using (MemoryStream ms = new MemoryStream(json))
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(ms);
        }

        public static byte[] Write<T>(T o, bool indent)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (var writer = JsonReaderWriterFactory.CreateJsonWriter(ms, new UTF8Encoding(false), false, indent))
                    new DataContractJsonSerializer(typeof(T)).WriteObject(writer, o);
                return ms.ToArray();
            }
        }
    }

    [DataContract]
    internal class User
    {
        [DataMember(Order = 0)] public string Login { get; set; }
        [DataMember(Order = 1)] public string Password { get; set; }
        [DataMember(Order = 2)] public List<int> Companies { get; set; }
    }

    [DataContract]
    internal class CompanyItems<T>
    {
        [DataMember(Order = 0)] public int CompanyNumber { get; set; }
        [DataMember(Order = 1)] public List<T> Items { get; set; }
    }

    [DataContract]
    internal class Company
    {
        [DataMember] public int id { get; set; }
        [DataMember] public int number { get; set; }
        [DataMember] public string taxid { get; set; }
        [DataMember] public string name { get; set; }
    }

    [DataContract]
    internal class Vehicle
    {
        [DataMember] public int ID { get; set; }
        [DataMember] public string NAZWA { get; set; }
        [DataMember] public string NR_REJ { get; set; }
    }

    [DataContract]
    internal class QueueItem
    {
        [DataMember(Order = 0)] public int DocumentID { get; set; }
        [DataMember(Order = 1)] public string DocumentType { get; set; }
        [DataMember(Order = 2)] public string VehicleID { get; set; }
    }

    [DataContract]
    internal class UploadResult
    {
        [DataMember] public string status { get; set; }
        [DataMember] public string message { get; set; }
    }

    [DataContract]
    internal class CheckDocExistResult
    {
        [DataMember] public bool Exists { get; set; }
    }

    // The members of the program's OcrDocUpload that the service reads; the rest is kept as sent.
    [DataContract]
    internal class UploadDoc
    {
        [DataMember] public int DocumentId { get; set; }
        [DataMember] public bool SkipDocument { get; set; }
        [DataMember] public int CompanyNumber { get; set; }
        [DataMember] public string DocumentType { get; set; }
        [DataMember] public string InvoiceNo { get; set; }
        [DataMember] public string Taxid { get; set; }
        [DataMember] public string IssueDate { get; set; }
    }
}
