namespace OcrDocs
{
    /// <summary>
    /// Rodzaj strony obrazu.
    /// </summary>
    public enum ImagePageTypes
    {
        None
    }
}
