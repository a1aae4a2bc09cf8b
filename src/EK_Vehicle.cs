/*
 * Data contract for a vehicle record with a numeric ID, a name and a registration number, each
 * serialized under its property name.
 */
using System.Runtime.Serialization;

namespace OcrDocs
{
  [DataContract]
  public class EK_Vehicle
  {
    private int m_ID;
    private string m_NAZWA;
    private string m_NR_REJ;

    [DataMember]
    public int ID
    {
      get
      {
        return this.m_ID;
      }
      set
      {
        this.m_ID = value;
      }
    }

    [DataMember]
    public string NAZWA
    {
      get
      {
        return this.m_NAZWA;
      }
      set
      {
        this.m_NAZWA = value;
      }
    }

    [DataMember]
    public string NR_REJ
    {
      get
      {
        return this.m_NR_REJ;
      }
      set
      {
        this.m_NR_REJ = value;
      }
    }

    /// <summary>
    /// Shown as text by its registration number, not its name.
    /// </summary>
    public override string ToString()
    {
      return this.NR_REJ;
    }
  }
}
