using System.Collections.Generic;

namespace OcrDocs
{
    /// <summary>
    /// Dokument źródłowy: kopia pliku w cache i obrazy jego stron. Zapisywany przez XmlSerializer
    /// w SentProcessState.
    /// </summary>
    public class SourceDocument
    {
        public string Id { get; set; }
        public string OriginalFileName { get; set; }
        public List<ImagePage> Pages { get; set; } = new List<ImagePage>();
        public bool Sent { get; set; }
    }
}
