/*
 * Data contract for a company record exchanged as JSON, holding id, number, tax ID and name; the
 * number is what the OCR queue request uses to select the company.
 */
using System.Runtime.Serialization;

namespace OcrDocs
{
  [DataContract]
  public class EK_Company
  {
    private int m_id;
    private int m_number;
    private string m_taxid;
    private string m_name;

    [DataMember]
    public int id
    {
      get
      {
        return this.m_id;
      }
      set
      {
        this.m_id = value;
      }
    }

    [DataMember]
    public int number
    {
      get
      {
        return this.m_number;
      }
      set
      {
        this.m_number = value;
      }
    }

    [DataMember]
    public string taxid
    {
      get
      {
        return this.m_taxid;
      }
      set
      {
        this.m_taxid = value;
      }
    }

    [DataMember]
    public string name
    {
      get
      {
        return this.m_name;
      }
      set
      {
        this.m_name = value;
      }
    }

    /// <summary>
    /// Controls that display the object through ToString show the company name.
    /// </summary>
    public override string ToString()
    {
      return this.name;
    }
  }
}
