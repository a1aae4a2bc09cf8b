using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using OcrDocs.AccountingService;
using Xunit;
using static OcrDocs.Tests.TestSupport;

namespace OcrDocs.Tests
{
    public class OcrDocumentFormTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly string Dir = TestSupport.Dir;

        public OcrDocumentFormTests()
        {
            OcrConfig.Config = OcrConfig.Load(Path.Combine(Dir, "ocrconfig-pl.xml"));
            // The company's taxid is the buyer NIP of the sample invoice without dashes.
            MainForm.Company = new EK_Company { id = 1, number = 101, taxid = "5260250274", name = "Biuro Rachunkowe Alfa Sp. z o.o." };
            MainForm.Vehicles = new List<EK_Vehicle>();
        }

        // Opens the form on a generated invoice and waits until the document is loaded.
        static OcrDocumentForm Open(string name = "faktura.png")
        {
            string file = TestSupport.DrawInvoice(TestSupport.PolishInvoice);
            // The original file name is a parameter because the delete test needs a queue-style
            // name.
            SourceDocument doc = new SourceDocument { Id = Guid.NewGuid().ToString(), OriginalFileName = name };
            doc.Pages.Add(new ImagePage { FileName = file });
            OcrDocumentForm form = new OcrDocumentForm(new List<SourceDocument> { doc });
            // Show rather than ShowDialog, so the test keeps control and can pump messages itself.
            form.Show();
            // Processes pending events until the form has stored its OCR result, giving up after
            // 60 seconds and returning the form anyway.
            for (DateTime end = DateTime.Now.AddSeconds(60); Get<OcrResult>(form, "result") == null && DateTime.Now < end;)
                Application.DoEvents();
            File.Delete(file);
            return form;
        }

        static void MenuClick(OcrDocumentForm form, string text, object tag, string rate = "")
        {
            // The menu item carries the picked OCR string or strings in Tag and the VAT rate in
            // ToolTipText, the same data the handler reads from a real menu item.
            Call(form, "miImageClick", new ToolStripMenuItem(text) { Tag = tag, ToolTipText = rate }, EventArgs.Empty);
        }

        [Fact]
        public void OpenedOnAnInvoiceFillsTheFieldsAndFlagsAnEmptiedInvoiceNumber()
        {
            using (OcrDocumentForm form = Open())
            {
                Assert.Equal("FV/12/2026", Get<TextBox>(form, "txtInvoiceNo").Text);
                Assert.Equal("123-456-32-18", Get<TextBox>(form, "txtSellerTaxid").Text);
                Assert.Equal("2026-12-01", Get<MaskedTextBox>(form, "txtIssueDate").Text);
                Assert.Equal(2, Get<ComboBox>(form, "cmbDocumentType").SelectedIndex);
                DataTable dt = (DataTable)Get<DataGridView>(form, "dgAmounts").DataSource;
                // A row holds rate, net, VAT and gross, taken from the drawn line "23%   1 000,00
                // 230,00   1 230,00".
                Assert.Equal(new object[] { "23", 1000m, 230m, 1230m }, dt.Rows[0].ItemArray);
                Assert.Equal("", Get<TextBox>(form, "txtValidationResult").Text);
                Get<TextBox>(form, "txtInvoiceNo").Text = "";
                // Changing the text re-runs validation, which now reports the missing invoice
                // number.
                Assert.Contains("# Brak numeru faktury", Get<TextBox>(form, "txtValidationResult").Text);
            }
        }

        [Fact]
        public void EnteringANetAmountFillsVatAndGross()
        {
            using (OcrDocumentForm form = Open())
            {
                DataGridViewRow row = Get<DataGridView>(form, "dgAmounts").Rows[0];
                // Net 2000 at 23% gives VAT 460 and gross 2000 + 460 = 2460.
                row.Cells["Netto"].Value = 2000m;
                Assert.Equal(460m, row.Cells["Vat"].Value);
                Assert.Equal(2460m, row.Cells["Brutto"].Value);
            }
        }

        [Fact]
        public void DocumentAlreadyRegisteredAsksTheServiceWithTheOtherPartysTaxId()
        {
            string data = TestSupport.CopyServiceData();
            Directory.CreateDirectory(Path.Combine(data, "registered"));
            // The stored record keeps the seller's NIP as digits only under Taxid, so a match
            // needs the other party's id sent in that form.
            File.WriteAllText(Path.Combine(data, "registered", "1.json"), "{\"CompanyNumber\":101,\"DocumentType\":\"purchase\",\"InvoiceNo\":\"FV/12/2026\",\"Taxid\":\"1234563218\",\"IssueDate\":\"2026-12-01\"}");
            AccountingServer server = TestSupport.StartService(data);
            try
            {
                LoginForm.Login = "jan";
                LoginForm.Password = "tajne123";
                using (OcrDocumentForm form = new OcrDocumentForm(new List<SourceDocument>()))
                {
                    // With document type 2 the record matches; with type 1 the same data is not
                    // found.
                    Assert.True((bool)Call(form, "DocumentAlreadyRegistered", "FV/12/2026", 2, "526-025-02-74", "123-456-32-18", "2026-12-01"));
                    Assert.False((bool)Call(form, "DocumentAlreadyRegistered", "FV/12/2026", 1, "526-025-02-74", "123-456-32-18", "2026-12-01"));
                }
            }
            finally
            {
                server.Stop();
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void ValidateFormWritesOneLinePerProblem()
        {
            using (OcrDocumentForm form = new OcrDocumentForm(new List<SourceDocument>()))
            {
                typeof(OcrDocumentForm).GetField("haltEvents", Private).SetValue(form, true);
                MaskedTextBox saleDate = Get<MaskedTextBox>(form, "txtSaleDate");
                TextBox currency = Get<TextBox>(form, "txtCurrency");
                Get<TextBox>(form, "txtInvoiceNo").Text = "FV/1/2026";
                Get<ComboBox>(form, "cmbDocumentType").SelectedIndex = 1;
                // Month 13 makes the sale date invalid.
                saleDate.Text = "2026-13-01";
                // The last digit differs from the valid sample account, so the bank account check
                // fails while cbxPL_IBAN is checked.
                Get<MaskedTextBox>(form, "txtBankAccountNo").Text = "61 1090 1014 0000 0712 1981 2875";
                currency.Text = "XYZ";
                DataTable dt = new DataTable();
                dt.Columns.Add("TaxRate", typeof(string));
                foreach (string c in new[] { "Netto", "Vat", "Brutto" })
                    dt.Columns.Add(c, typeof(decimal));
                // At 23%, net 100 should give VAT 23 and gross 123. VAT 24 and gross 124 differ by
                // 1, which exceeds the 0.01 tolerance.
                dt.Rows.Add("23", 100m, 24m, 124m);
                Get<DataGridView>(form, "dgAmounts").DataSource = dt;

                // Field problems go into the first StringBuilder and amount problems into the
                // second, one line each.
                object[] args = { null, new StringBuilder(), new StringBuilder() };
                Assert.False((bool)Call(form, "ValidateForm", args));
                Assert.Equal("# Brak numeru NIP nabywcy|# Brak daty wystawienia|# Nieprawidłowa data sprzedaży|# Nieprawidłowy numer rachunku bankowego|# Nieprawidłowy kod waluty|",
                    args[1].ToString().Replace(Environment.NewLine, "|"));
                Assert.Equal("# Kwoty dla stawki VAT: 23 są nieprawidłowe (rożnica > 0.01)|", args[2].ToString().Replace(Environment.NewLine, "|"));

                Get<TextBox>(form, "txtPayerTaxid").Text = "123-456-32-18";
                Get<MaskedTextBox>(form, "txtIssueDate").Text = "2026-12-01";
                saleDate.Text = "2026-11-30";
                // Unchecking cbxPL_IBAN lets the same account number pass.
                Get<CheckBox>(form, "cbxPL_IBAN").Checked = false;
                currency.Text = "EUR";
                args = new object[] { null, new StringBuilder(), new StringBuilder() };
                // True even though the amount row is still wrong: amount problems are written only
                // to the second builder and do not fail the validation.
                Assert.True((bool)Call(form, "ValidateForm", args));
                Assert.Equal("", args[1].ToString());
            }
        }

        [Fact]
        public void MiImageClickFillsTheTargetAndRecordsTheStrings()
        {
            using (OcrDocumentForm form = Open())
            {
                OcrResult result = Get<OcrResult>(form, "result");
                OcrString word = Get<List<OcrString>>(form, "allStrings").Find(s => s.Content == "Razem");
                MenuClick(form, "-> Numer faktury", word);
                Assert.Equal("Razem", Get<TextBox>(form, "txtInvoiceNo").Text);
                // The chosen OcrString object itself is recorded as the source of the field, not a
                // copy of its text.
                Assert.Same(word, result.Scalars[OcrFields.InvoiceNo].FromStrings[0]);

                // A date picked as "05.12.2026" is shown in the masked box as year-month-day and
                // also stored in the result.
                MenuClick(form, "-> Data otrzymania dokumentu", new OcrString(0) { Content = "05.12.2026" });
                Assert.Equal("2026-12-05", Get<MaskedTextBox>(form, "txtReceiptDate").Text);
                Assert.Equal(new DateTime(2026, 12, 5), result.Scalars[OcrFields.ReceiptDate].Data);

                // The two strings "1" and "500,00" are read together as 1500. At 23% this gives a
                // VAT of 345 in the same row.
                List<OcrString> amount = new List<OcrString> { new OcrString(0) { Content = "1" }, new OcrString(0) { Content = "500,00" } };
                MenuClick(form, "-> 23%, kwota netto", amount, "23");
                DataGridView grid = Get<DataGridView>(form, "dgAmounts");
                Assert.Equal(1500m, grid.Rows[0].Cells["Netto"].Value);
                Assert.Equal(345m, grid.Rows[0].Cells["Vat"].Value);
                OcrExtractedData netto = result.Amounts["23"].Find(d => d.FieldType == OcrFields.AmountNetto);
                Assert.Equal(1500m, netto.Data);
                Assert.Equal(amount, netto.FromStrings);

                MenuClick(form, "-> Stawka VAT", new OcrString(0) { Content = "8%" });
                // Picking the same rate twice leaves one new row, so the table holds the original
                // 23 row plus 8.
                MenuClick(form, "-> Stawka VAT", new OcrString(0) { Content = "8%" });
                DataTable dt = (DataTable)grid.DataSource;
                Assert.Equal(2, dt.Rows.Count);
                Assert.Equal("8", dt.Rows[1]["TaxRate"]);
                Assert.Equal(OcrFields.TaxRate, result.Amounts["8"][0].FieldType);

                PictureBox scan = Get<PictureBox>(form, "pbScan");
                // A left click in the middle of the scan must not leave the wait cursor on the
                // form.
                Call(form, "pbScan_MouseClick", scan, new MouseEventArgs(MouseButtons.Left, 1, scan.Width / 2, scan.Height / 2, 0));
                Assert.NotEqual(Cursors.WaitCursor, form.Cursor);
            }
        }

        [Fact]
        public void DeletingAQueuedDocumentRemovesItFromTheServiceQueueAndKeepsItWhileTheServiceIsDown()
        {
            string data = TestSupport.CopyServiceData();
            LoginForm.Login = "jan";
            LoginForm.Password = "tajne123";
            // Starting and then stopping the service points the settings at a port where nothing
            // listens, so the first delete finds the service down.
            TestSupport.StartService(data).Stop();
            List<string> messages = new List<string>();
            AccountingServer server = null;
            try
            {
                using (OcrDocumentForm form = Open("queue_ocr_purchase_3_3.png"))
                using (TestSupport.AnswerMessageBoxes(DialogResult.Yes, messages))
                {
                    // The confirmation is answered Yes. Two boxes appear, and the document stays
                    // in the list with registration still enabled.
                    Call(form, "btnDelete_Click", form, EventArgs.Empty);
                    Assert.Equal(2, messages.Count);
                    Assert.Single(Get<List<SourceDocument>>(form, "sourceDocuments"));
                    Assert.True(Get<Button>(form, "btnRegister").Enabled);

                    server = TestSupport.StartService(data);
                    // With the service up, the delete removes the document from the list and the
                    // DocumentID 3 entry from the service's data file.
                    Call(form, "btnDelete_Click", form, EventArgs.Empty);
                    Assert.Empty(Get<List<SourceDocument>>(form, "sourceDocuments"));
                    Assert.DoesNotMatch("\"DocumentID\":\\s*3\\b", File.ReadAllText(Path.Combine(data, "service.json")));
                }
            }
            finally
            {
                server?.Stop();
                Directory.Delete(data, true);
            }
        }
    }
}
