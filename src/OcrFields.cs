/*
 * Lists the document fields OCR recognition can fill; Unknown comes first, so it is the value zero
 * and the default of any unset field of this type.
 */
namespace OcrDocs
{
    /// <summary>
    /// Pola dokumentu rozpoznawane przez OCR.
    /// </summary>
    public enum OcrFields
    {
        Unknown,
        InvoiceNo,
        PayerTaxid,
        SellerTaxid,
        IssueDate,
        SaleDate,
        PaymentTerm,
        ReceiptDate,
        Currency,
        BankAccount,
        PaymentName,
        Comments,
        VehicleRegistrationPlates,
        AmountNetto,
        AmountVat,
        AmountGross,
        TaxRate
    }
}
