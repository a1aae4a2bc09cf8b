/*
 * Plain holder for one page image: its page type, index and file name; nothing is validated, so
 * any index or a null name is stored as given.
 */
namespace OcrDocs
{
  public class ImagePage
  {
    private ImagePageTypes m_PageType;
    private int m_PageIndex;
    private string m_FileName;

    public ImagePageTypes PageType
    {
      get
      {
        return this.m_PageType;
      }
      set
      {
        this.m_PageType = value;
      }
    }

    public int PageIndex
    {
      get
      {
        return this.m_PageIndex;
      }
      set
      {
        this.m_PageIndex = value;
      }
    }

    public string FileName
    {
      get
      {
        return this.m_FileName;
      }
      set
      {
        this.m_FileName = value;
      }
    }
  }
}
