namespace OcrDocs
{
    /// <summary>
    /// Rodzaje danych wyciąganych z linii tekstu.
    /// </summary>
    public enum OcrExtractedDataTypes
    {
        Amount,
        Date,
        Taxid,
        InvoiceNumber,
        CurrencyCode,
        VehicleRegistrationPlates
    }
}
