/*
 * Checks the OCR core without forms. Invoice lines are drawn to a PNG, loaded into an OcrDocument
 * and passed to ExtractData or to language detection. The OcrString parsers and the distance
 * geometry are tested directly. OcrConfig.Config is static and shared, so the constructor reloads
 * the Polish configuration before every test.
 */
using System;
using System.IO;
using Xunit;

namespace OcrDocs.Tests
{
    public class OcrCoreTests
    {
        static readonly string Dir = TestSupport.Dir;
        static readonly string[] Polish = TestSupport.PolishInvoice;

        /// <summary>
        /// English version of the same invoice layout; it is used only to check that language
        /// detection does not answer Polish.
        /// </summary>
        static readonly string[] English = {
            "Invoice No INV/7/2026", "Issue date: 2026-12-01", "Sale date: 2026-11-30", "Due date: 2026-12-15",
            "Seller: Delta Serwis|Buyer: Beta Transport s.c.", "VAT ID: 951-234-56-75|VAT ID: 779-236-78-94",
            "Payment method: bank transfer", "Account number: 65 1020 5561 0000 3102 0001 2345", "Currency: EUR",
            "VAT rate   Net   VAT   Gross", "23%   2 000,00   460,00   2 460,00", "Total: 2 460,00 EUR" };

        public OcrCoreTests()
        {
            // xUnit builds a new instance for each test, so every test starts with this
            // configuration, whatever an earlier test set.
            OcrConfig.Config = OcrConfig.Load(Path.Combine(Dir, "ocrconfig-pl.xml"));
        }

        static OcrDocument Read(string[] lines)
        {
            // Load reads the image before the temporary PNG is deleted, so the returned document
            // no longer needs the file.
            string file = TestSupport.DrawInvoice(lines);
            OcrDocument doc = new OcrDocument();
            doc.Load(file);
            File.Delete(file);
            return doc;
        }

        [Fact]
        public void ExtractDataReadsTheFieldsOfAGeneratedInvoice()
        {
            OcrResult r = Read(Polish).ExtractData();
            Assert.Equal("FV/12/2026", r.Scalars[OcrFields.InvoiceNo].Data);
            Assert.Equal("526-025-02-74", r.Scalars[OcrFields.PayerTaxid].Data);
            Assert.Equal("123-456-32-18", r.Scalars[OcrFields.SellerTaxid].Data);
            Assert.Equal(new DateTime(2026, 12, 1), r.Scalars[OcrFields.IssueDate].Data);
            Assert.Equal(new DateTime(2026, 11, 30), r.Scalars[OcrFields.SaleDate].Data);
            Assert.Equal(new DateTime(2026, 12, 15), r.Scalars[OcrFields.PaymentTerm].Data);
            Assert.Equal("61 1090 1014 0000 0712 1981 2874", r.Scalars[OcrFields.BankAccount].Data);
            Assert.Equal("PLN", r.Scalars[OcrFields.Currency].Data);
            Assert.Equal("przelew", r.Scalars[OcrFields.PaymentName].Data);
            // The amount rows are keyed by the rate without the percent sign. The drawn row "23%
            // 1 000,00   230,00   1 230,00" fills net, VAT and gross.
            var row = r.Amounts["23"];
            Assert.Equal(1000m, row.Find(d => d.FieldType == OcrFields.AmountNetto).Data);
            Assert.Equal(230m, row.Find(d => d.FieldType == OcrFields.AmountVat).Data);
            Assert.Equal(1230m, row.Find(d => d.FieldType == OcrFields.AmountGross).Data);
        }

        [Fact]
        public void DetectLanguageTellsPolishFromEnglish()
        {
            string file = Path.Combine(Dir, "languages.xml");
            Assert.Equal("pl", OcrLanguage.DetectLanguage(OcrLanguage.Load(file), Read(Polish)).Code);
            Assert.Equal("en", OcrLanguage.DetectLanguage(OcrLanguage.Load(file), Read(English)).Code);
        }

        /// <summary>
        /// A space or dot groups thousands and a comma is the decimal mark: "1.234,56" gives
        /// 1234.56 and "000,00" gives 0. Invoice numbers, dates and null give no amount.
        /// </summary>
        [Theory]
        [InlineData("1 234,56", "1234.56")]
        [InlineData("1.234,56", "1234.56")]
        [InlineData("1234,5", "1234.5")]
        [InlineData("000,00", "0")]
        [InlineData("1000", "1000")]
        [InlineData("23%", "23")]
        [InlineData("FV/12/2026", null)]
        [InlineData("2026-12-01", null)]
        [InlineData(null, null)]
        public void TryGetAmountReadsPolishAmountsAndRates(string text, string expected)
        {
            decimal? amount = new OcrString(0).TryGetAmount(text, out string cur);
            Assert.Equal(expected == null ? (decimal?)null : decimal.Parse(expected, System.Globalization.CultureInfo.InvariantCulture), amount);
            // On success the out value holds the whole input text; on failure it is null.
            Assert.Equal(expected == null ? null : text, cur);
        }

        [Fact]
        public void TextParsersFollowTheInvoiceConventions()
        {
            OcrString s = new OcrString(0);
            // A tax id comes back as written, prefix included; one digit short (195) or null is
            // refused.
            Assert.Equal("NIP:123-456-32-18", s.TryGetTaxid("NIP:123-456-32-18"));
            Assert.Equal("PL1234563218", s.TryGetTaxid("PL1234563218"));
            Assert.Null(s.TryGetTaxid("123-456-32-1"));
            Assert.Null(s.TryGetTaxid(null));
            Assert.Equal("123/2026", s.TryGetInvoiceNumber("123/2026"));
            Assert.Null(s.TryGetInvoiceNumber("Faktura"));
            Assert.Equal(new DateTime(2026, 12, 1), s.TryGetDate("01.12.2026"));
            Assert.Null(s.TryGetDate(null));
            Assert.Equal("61 1090 1014 0000 0712 1981 2874", s.TryGetBankAccount("Nr konta: 61 1090 1014 0000 0712 1981 2874"));
            Assert.Null(s.TryGetBankAccount("Waluta: PLN"));
            // A text line with no strings yields an empty list of amounts, not null.
            Assert.Empty(new OcrTextLine(0).Extract(OcrExtractedDataTypes.Amount));
        }

        /// <summary>
        /// Self is at (100,100) and other has the same size, so the offsets between them are plain
        /// position differences. For example, other at (0,100) lies left of self, which gives angle
        /// 0. Other at (100,0) lies above on screen, and with Y pointing up the direction from it
        /// to self is 270. Each case is 100 apart.
        /// </summary>
        [Theory]
        [InlineData(0, 100, 0)]
        [InlineData(200, 100, 180)]
        [InlineData(100, 0, 270)]
        [InlineData(100, 200, 90)]
        public void ComputeDistanceToGivesTheDirectionFromOtherWithYUp(int otherX, int otherY, double angle)
        {
            OcrString self = new OcrString(0) { HPos = 100, VPos = 100, Width = 40, Height = 20 };
            OcrString other = new OcrString(0) { HPos = otherX, VPos = otherY, Width = 40, Height = 20 };
            OcrBlockDistance d = self.ComputeDistanceTo(other, true);
            // Compared to six decimal places, since the angle is a computed double.
            Assert.Equal(angle, d.Angle, 6);
            Assert.Equal(100, d.Distance, 6);
        }
    }
}
