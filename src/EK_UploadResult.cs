/*
 * Data contract for an upload service reply, carrying a status string and a message; both are
 * plain pass-through properties with no checks.
 */
using System.Runtime.Serialization;

namespace OcrDocs
{
  [DataContract]
  public class EK_UploadResult
  {
    private string m_status;
    private string m_message;

    [DataMember]
    public string status
    {
      get
      {
        return this.m_status;
      }
      set
      {
        this.m_status = value;
      }
    }

    [DataMember]
    public string message
    {
      get
      {
        return this.m_message;
      }
      set
      {
        this.m_message = value;
      }
    }
  }
}
