/*
 * Handles the user actions on the OCR review form. It checks the edited fields, sends the current
 * document as JSON to the upload service or marks it as skipped there, and then moves to the next
 * queued document or closes. btnRegister_Click runs a fixed chain of checks: ValidateForm, the
 * service URL, tax ids against the selected company and the OCR result, the duplicate check,
 * presence in the server queue and warning confirmations; only then does it upload. Edits in the
 * amounts grid recompute VAT and gross per row and refresh the totals through CalculateSummary.
 * The shared haltEvents flag stops revalidation while fields are filled from code, and
 * currentDocIndex with sourceDocuments tracks the document in view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization.Json;
using Tesseract;
using OcrDocs.Properties;

namespace OcrDocs
{
	public partial class OcrDocumentForm : Form
	{
		/// <summary>
		/// Any step below that returns early leaves the document unsent and in the list. The outer
		/// catch turns every exception into a message box. It prefers the text from GetHttpError
		/// when that text is not empty, and it re-enables the register button and hides the loading
		/// label.
		/// </summary>
		private void btnRegister_Click(object sender, EventArgs e)
		{
			try
			{
				StringBuilder validationErrors = new StringBuilder();
				StringBuilder validationWarnings = new StringBuilder();
				StringBuilder validationResult = new StringBuilder();

                // ValidateForm gets null as the control and fills both builders by ref. On failure
                // the errors and warnings go to txtValidationResult and nothing is sent. On
                // success, any warnings it collected are kept for the confirmation loop further
                // down.
                if (!ValidateForm(null, ref validationErrors, ref validationWarnings))
				{
                    if (validationErrors.Length > 0)
                    {
                        validationResult.AppendLine("Błędy walidacji:");
                        validationResult.AppendLine(validationErrors.ToString());
                    }
                    if (validationWarnings.Length > 0)
                    {
                        validationResult.AppendLine("Ostrzeżenia:");
                        validationResult.AppendLine(validationWarnings.ToString());
                    }                   
                    txtValidationResult.Text = validationResult.ToString();

                    MessageBox.Show("Nie można wysłać dokumentu gdyż formularz zawiera błędy!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

                // This runs before any JsonService is built or any network call is made, so an
                // unset URL stops the send at once.
                if (string.IsNullOrEmpty(Settings.Default.UploadServiceUrl))
                {
                    MessageBox.Show("Nie ustawiono adresu URL usługi!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Index 1 is the sale case, as DocumentType shows further down; every other index
                // is treated as a purchase. Tax ids are compared with dashes and spaces removed,
                // so "123-456-78-90" equals "123 456 78 90". A mismatch only asks for
                // confirmation, and answering No cancels the send.
                if (cmbDocumentType.SelectedIndex == 1)
                {
                    if (txtSellerTaxid.Text.Replace("-", "").Replace(" ", "") != MainForm.Company.taxid.Replace("-", "").Replace(" ", ""))
                    {
                        if (MessageBox.Show("Numer NIP sprzedawcy jest inny niż numer NIP wybranej firmy!\r\nCzy na pewno zarejestrować dokument?", "Ostrzeżenie", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            return;
                        }
                    }

                    // The recognised value is compared with its dashes and spaces removed as well.
                    if (result.Scalars.ContainsKey(OcrFields.SellerTaxid) && result.Scalars[OcrFields.SellerTaxid] != null)
                    {
                        // Convert.ToString returns an empty string for null Data, and the
                        // IsNullOrEmpty test then skips the comparison when OCR found no value.
                        var sellerTaxid = Convert.ToString(result.Scalars[OcrFields.SellerTaxid].Data);
                        if (!string.IsNullOrEmpty(sellerTaxid) && txtSellerTaxid.Text.Replace("-", "").Replace(" ", "") != sellerTaxid.Replace("-", "").Replace(" ", ""))
                        {
                            if (MessageBox.Show("Numer NIP sprzedawcy jest inny niż numer NIP na dokumencie!\r\nCzy na pewno zarejestrować dokument?", "Ostrzeżenie", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // For purchases the buyer's tax id must match the selected company instead.
                    // The same normalisation and confirmation rules apply.
                    if (txtPayerTaxid.Text.Replace("-", "").Replace(" ", "") != MainForm.Company.taxid.Replace("-", "").Replace(" ", ""))
                    {
                        if (MessageBox.Show("Numer NIP nabywcy jest inny niż numer NIP wybranej firmy!\r\nCzy na pewno zarejestrować dokument?", "Ostrzeżenie", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            return;
                        }
                    }

                    if (result.Scalars.ContainsKey(OcrFields.PayerTaxid) && result.Scalars[OcrFields.PayerTaxid] != null)
                    {
                        var payerTaxid = Convert.ToString(result.Scalars[OcrFields.PayerTaxid].Data);
                        if (!string.IsNullOrEmpty(payerTaxid) && txtPayerTaxid.Text.Replace("-", "").Replace(" ", "") != payerTaxid.Replace("-", "").Replace(" ", ""))
                        {
                            if (MessageBox.Show("Numer NIP nabywcy jest inny niż numer NIP na dokumencie!\r\nCzy na pewno zarejestrować dokument?", "Ostrzeżenie", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            {
                                return;
                            }
                        }
                    }
                }

                // The wait cursor covers the DocumentAlreadyRegistered call. The arrow cursor is
                // restored on both branches before any message box appears.
                Cursor = Cursors.WaitCursor;

                // The raw text box values are passed here, with dashes and spaces not removed.
                if (DocumentAlreadyRegistered(txtInvoiceNo.Text, cmbDocumentType.SelectedIndex, txtPayerTaxid.Text, txtSellerTaxid.Text, txtIssueDate.Text))
                {
                    Cursor = Cursors.Arrow;
                    MessageBox.Show(string.Format("Dokument o numerze {0} został już zarejestrowany w systemie eKsięgowy!", txtInvoiceNo.Text), "Ostrzeżenie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Cursor = Cursors.Arrow;

                var service = new JsonService(Settings.Default.UploadServiceUrl, LoginForm.Login, LoginForm.Password, Settings.Default.UploadServiceUseTls13);
                // documentId stays -1 for files that did not come from the queue. That value is
                // sent as ocrDoc.DocumentId, and it also skips the queue check below. Queue file
                // names are split on underscores and the fourth part, without its extension, is
                // the id. For "queue_ocr_purchase_1234.pdf" this gives 1234. Convert.ToInt32
                // throws on non-numeric text, and the outer catch reports it.
                var documentId = -1;
                if (sourceDocuments[currentDocIndex].OriginalFileName.StartsWith("queue_ocr_"))
                {
                    var fl = sourceDocuments[currentDocIndex].OriginalFileName.Split('_');
                    if (fl.Length >= 4)
                    {
                        documentId = Convert.ToInt32(Path.GetFileNameWithoutExtension(fl[3]));
                    }
                }

                if (documentId != -1)
                {
                    var documentExists = false;
                    try {
                        // Fetches the whole OCR queue for the company number and looks for an
                        // entry with the same DocumentID. If no entry matches, the document is
                        // dropped locally and nothing is uploaded.
                        var response = service.Call( "queue?CompanyNumber=" + MainForm.Company.number.ToString() , "", false);
                        if (service.IsJsonString(response))
                        {
                            var queue = service.Deserialise<List<EK_OcrQueue>>(response);
                            foreach(var item in queue)
                            {
                                if (item.DocumentID == documentId)
                                {
                                    documentExists = true;
                                    break;
                                }
                            }
                            if (!documentExists)
                            {
                                MessageBox.Show("Nie można wysłać dokumnetu ponieważ został usunięty z kolejki OCR w systemie eKsięgowy!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // After Remove, currentDocIndex already points at the following
                                // document. With 3 documents and index 2 removed, the count
                                // becomes 2 and 2+1 > 2, so the form ends with DialogResult OK.
                                // Otherwise LoadDocumentImage shows the document that moved into
                                // this index.
                                var docToRemove = sourceDocuments[currentDocIndex];
                                sourceDocuments.Remove(docToRemove);
                                if (currentDocIndex + 1 > sourceDocuments.Count)
                                { 
                                    this.DialogResult = DialogResult.OK;
                                    return;
                                }

                                LoadDocumentImage();
                                return;
                            }
                        }
                        else
                        {
                            // A non-JSON reply aborts the send. The inner catch also returns, so a
                            // failed queue check never reaches the upload.
                            MessageBox.Show("Wystąpił błąd podczas próby weryfikacji dokumentu z kolejki OCR!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    catch(Exception x)
                    {
                        MessageBox.Show("Wystąpił błąd podczas próby weryfikacji dokumentu z kolejki OCR!\r\n" + x.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
				}

                // The warnings text is split on '\n' so that each line becomes its own Yes/No
                // prompt. Trim removes the '\r' left by AppendLine, and TrimStart drops the
                // leading "# " marker used in messages such as those from ValidateTaxRateValues. A
                // single No cancels the whole send.
                if (validationWarnings.Length > 0)
                {
                    string[] warnings = validationWarnings.ToString().Trim().Split('\n');
                    foreach (string warning in warnings)
                    {
                        if (MessageBox.Show(warning.Trim().TrimStart('#', ' ') + "\r\nCzy wysłać dokument mimo to?", "Błąd", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            return;
                        }
                    }
                }

                // From here the register button is disabled and the loading label covers the page.
                // Every failure path below restores the cursor, the button and the label before it
                // returns.
                Cursor = Cursors.WaitCursor;
                ShowLoadingInfo("Wysyłanie dokumentu...");
                btnRegister.Enabled = false;

                OcrDocUpload ocrDoc = new OcrDocUpload();
                ocrDoc.CompanyId = MainForm.Company.id;
                ocrDoc.CompanyNumber = MainForm.Company.number;
                // The tax id sent is always the other party's: the buyer's for a sale and the
                // seller's for a purchase.
                ocrDoc.DocumentType = cmbDocumentType.SelectedIndex == 1 ? "sale" : "purchase";
                ocrDoc.InvoiceNo = txtInvoiceNo.Text;
                ocrDoc.Taxid = cmbDocumentType.SelectedIndex == 1 ? txtPayerTaxid.Text : txtSellerTaxid.Text;
                ocrDoc.IssueDate = txtIssueDate.Text;
                ocrDoc.SaleDate = txtSaleDate.Text;
                ocrDoc.ReceiptDate = txtReceiptDate.Text;
                ocrDoc.PayemntTerm = txtPaymentTerm.Text;
                ocrDoc.PayemntMethod = txtPaymentName.Text;
                ocrDoc.BankAccountNo = txtBankAccountNo.Text;
                ocrDoc.Currency = txtCurrency.Text;
                ocrDoc.CurrencyRate = txtCurrencyRate.Text;
                ocrDoc.Comments = txtComments.Text;
                ocrDoc.DocumentId = documentId;
                // cmbVehiclePlate must have an EK_Vehicle selected here. With nothing selected,
                // reading ID throws and the outer catch shows the error.
                ocrDoc.VehicleID = ((EK_Vehicle)cmbVehiclePlate.SelectedItem).ID;
                ocrDoc.SkipDocument = false;

                // LoadOcrResult receives the same validationWarnings builder that the user has
                // just confirmed line by line, along with the amounts table and the OCR data for
                // the current document.
                ocrDoc.LoadOcrResult(result, this.currentOcrDoc, sourceDocuments[currentDocIndex], (DataTable)dgAmounts.DataSource, this.FieldPens, validationWarnings);

                var requestJson = service.Serialize(ocrDoc);
                var responseJson = service.Call("upload", requestJson, true);

                // A JSON reply whose status is not "OK" shows its message field, and a non-JSON
                // reply is shown as is. Both paths return without marking the document Sent or
                // advancing.
                if (service.IsJsonString(responseJson))
                {
                    var response = service.Deserialise<EK_UploadResult>(responseJson);
                    if (response.status == "OK")
                    {
                        this.sourceDocuments[this.currentDocIndex].Sent = true;
                        Cursor = Cursors.Arrow;
                    }
                    else
                    {
                        Cursor = Cursors.Arrow;
                        btnRegister.Enabled = true;
                        HideLoadingInfo();
                        MessageBox.Show(response.message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    Cursor = Cursors.Arrow;
                    btnRegister.Enabled = true;
                    HideLoadingInfo();
                    MessageBox.Show(responseJson, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Cursor = Cursors.WaitCursor;

                // On the last document, the saved process state is removed,
                // MainForm.SentProcessState is cleared and the form closes. Otherwise the index
                // moves forward and the next image is loaded.
                if (this.currentDocIndex + 1 == this.sourceDocuments.Count)
                {
                    SentProcessState.Remove();
                    MainForm.SentProcessState = null;
                    this.Close();
                }
                else
                {
                    this.currentDocIndex++;
                    LoadDocumentImage();
                }
                HideLoadingInfo();
                Cursor = Cursors.Arrow;
            }
            catch (Exception x)
            {
                var err = GetHttpError(x);
                btnRegister.Enabled = true;
                HideLoadingInfo();
                Cursor = Cursors.Arrow;
                MessageBox.Show(string.IsNullOrEmpty(err) ? x.Message : err, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Checks the rows in order and stops at the first bad one, reporting through message.
        /// isWarning is true only for the rounding tolerance case; the other failures are errors.
        /// An empty table returns true. A TaxRate that is empty or does not parse counts as 0%, so
        /// its expected VAT is 0.
        /// </summary>
        private bool ValidateTaxRateValues(out string message, out bool isWarning)
        {
            message = "";
            isWarning = false;
            DataTable dt = (DataTable)this.dgAmounts.DataSource;
            foreach (DataRow row in dt.Rows)
            {
                decimal taxRate = 0;
                if (row["TaxRate"] != DBNull.Value && row["TaxRate"] != null)
                {
                    if (!decimal.TryParse(Convert.ToString(row["TaxRate"]), out taxRate))
                    {
                        taxRate = 0;
                    }
                }

                // Every row needs all three amounts. A missing one gives an error naming the row's
                // rate.
                if (row["Netto"] == DBNull.Value || row["Netto"] == null || row["Vat"] == DBNull.Value || row["Vat"] == null || row["Brutto"] == DBNull.Value || row["Brutto"] == null)
                {
                    message = "# Uzupełnij kwoty dla stawki VAT: " + Convert.ToString(row["TaxRate"]);
                    return false;
                }

                decimal netto = Convert.ToDecimal(row["Netto"]);
                decimal vat = Convert.ToDecimal(row["Vat"]);
                decimal brutto = Convert.ToDecimal(row["Brutto"]);

                // A row whose three amounts add up to zero, such as 0/0/0, is treated as not yet
                // filled in.
                if (netto + vat + brutto == 0)
                {
                    message = "# Uzupełnij kwoty dla stawki VAT: " + Convert.ToString(row["TaxRate"]);
                    return false;
                }

                // Worked example: netto 100.05 at rate 23 gives 23.0115, which rounds to 23.01, so
                // expectedBrutto = 123.06. MidpointRounding.AwayFromZero rounds 0.005 up to 0.01 and
                // not to the even neighbour.
                decimal expectedVat = Math.Round(netto * (taxRate / 100), 2, MidpointRounding.AwayFromZero);
                decimal expectedBrutto = netto + expectedVat;

                // The exact sum is checked first. Netto 100, vat 23 and brutto 122.99 fails here
                // as an error, before the tolerance check runs.
                if (netto + vat != brutto)
                {
                    message = string.Format("# Kwoty dla stawki VAT: {0} są nieprawidłowe", Convert.ToString(row["TaxRate"]));
                    return false;
                }

                // Only rows that add up exactly reach this point. At 23%, netto 100.00 expects vat
                // 23.00 and brutto 123.00. Vat 23.01 with brutto 123.01 differs by exactly 0.01
                // and passes. Vat 23.02 with brutto 123.02 differs by 0.02 and gives a warning.
                if (Math.Abs(brutto - expectedBrutto) > 0.01m || Math.Abs(vat - expectedVat) > 0.01m)
                {
                    message = string.Format("# Kwoty dla stawki VAT: {0} są nieprawidłowe (rożnica > 0.01)", Convert.ToString(row["TaxRate"]));
                    isWarning = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Places the label over plScrollBox at the same position and size. Application.DoEvents
        /// lets it paint before the blocking service call that follows on the UI thread.
        /// </summary>
        private void ShowLoadingInfo(string text)
        {
            lbLoading.Left = plScrollBox.Left;
            lbLoading.Top = plScrollBox.Top;
            lbLoading.Size = plScrollBox.Size;
            lbLoading.Text = text;
            lbLoading.Visible = true;
            Application.DoEvents();
        }

        /// <summary>
        /// DoEvents repaints at once, so the page under the label shows again before any message
        /// box that follows.
        /// </summary>
        private void HideLoadingInfo()
        {
            lbLoading.Visible = false;
            Application.DoEvents();
        }

        private void btnIssueDateFromSaleDate_Click(object sender, EventArgs e)
        {
            this.txtIssueDate.Text = this.txtSaleDate.Text;
        }

        private void btnSaleDateFromIssueDate_Click(object sender, EventArgs e)
        {
            this.txtSaleDate.Text = this.txtIssueDate.Text;
        }

        /// <summary>
        /// The payment term is the issue date plus the number of days in txtPaymentTermAddDays,
        /// written as yyyy-MM-dd. DateTime.TryParse uses the current culture, so the issue date
        /// must be in a format that culture accepts. For example, the 28th of a 31-day month plus
        /// 14 days rolls over to the 11th of the next month.
        /// </summary>
        private void btnPaymentTermFromIssueDate_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtIssueDate.Text))
            {
                MessageBox.Show("Brak daty wystawienia!");
            }
            else
            {
                var issueDate = DateTime.MinValue;
                if (DateTime.TryParse(this.txtIssueDate.Text, out issueDate))
                {
                    this.txtPaymentTerm.Text = issueDate.AddDays((int)this.txtPaymentTermAddDays.Value).ToString("yyyy-MM-dd");
                }
                else
                {
                    MessageBox.Show("Daty wystawienia jest nieprawidłowa!");
                }
            }
        }

        /// <summary>
        /// TaxRate cells are not checked here. Clearing an amount stores DBNull, which
        /// CalculateSummary skips and ValidateTaxRateValues reports as missing. Text that is not a
        /// decimal sets Cancel, which keeps the user in the cell until it is corrected.
        /// </summary>
        private void dgAmounts_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            var column = this.dgAmounts.Columns[e.ColumnIndex];
            if (column.DataPropertyName == "TaxRate")
            {
                return;
            }

            decimal amount = 0;
            if (string.IsNullOrEmpty(e.FormattedValue.ToString()))
            {
                dgAmounts.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = DBNull.Value; 
            }
            else if (!decimal.TryParse(e.FormattedValue.ToString(), out amount))
            {
                e.Cancel = true;
                MessageBox.Show("Wprowadzona kwota jest nieprawidłowa!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handling DataError stops the grid from showing its default error dialog for values that
        /// the bound table rejects.
        /// </summary>
        private void dgAmounts_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Sums each amount column over all rows and skips empty cells. With no DataSource all
        /// three totals are zero. N2 formats with two decimals and the current culture's
        /// separators, so netto cells of 100 and 50.5 show as 150.50 with culture-specific
        /// grouping.
        /// </summary>
        private void CalculateSummary()
        {
            decimal totalNetto = 0;
            decimal totalVat = 0;
            decimal totalGross = 0;

            if (dgAmounts.DataSource != null)
            {
                DataTable dt = (DataTable)this.dgAmounts.DataSource;

                foreach (DataRow row in dt.Rows)
                {
                    if (row["Netto"] != DBNull.Value && row["Netto"] != null)
                    {
                        totalNetto += Convert.ToDecimal(row["Netto"]);
                    }

                    if (row["Vat"] != DBNull.Value && row["Vat"] != null)
                    {
                        totalVat += Convert.ToDecimal(row["Vat"]);
                    }

                    if (row["Brutto"] != DBNull.Value && row["Brutto"] != null)
                    {
                        totalGross += Convert.ToDecimal(row["Brutto"]);
                    }
                }
            }

            this.txtTotalNetto.Text = string.Format("{0:N2}", totalNetto);
            this.txtTotalVat.Text = string.Format("{0:N2}", totalVat);
            this.txtTotalGross.Text = string.Format("{0:N2}", totalGross);
        }

        /// <summary>
        /// An edit to Netto recomputes Vat and Brutto for that row with the same rounding that
        /// ValidateTaxRateValues uses, so a row filled this way passes its tolerance check. Netto
        /// 200 at rate "8" gives vat 16.00 and brutto 216.00. Clearing Netto clears both other
        /// cells. A TaxRate that does not parse gives Vat 0 and Brutto equal to Netto.
        /// </summary>
        private void dgAmounts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1 && e.ColumnIndex != -1)
            {
                var column = this.dgAmounts.Columns[e.ColumnIndex];
                if (column.DataPropertyName == "Netto")
                {
                    if (dgAmounts.Rows[e.RowIndex].Cells["Netto"].Value == null || dgAmounts.Rows[e.RowIndex].Cells["Netto"].Value == DBNull.Value)
                    {
                        dgAmounts.Rows[e.RowIndex].Cells["Vat"].Value = DBNull.Value;
                        dgAmounts.Rows[e.RowIndex].Cells["Brutto"].Value = DBNull.Value;
                        dgAmounts.Update();
                        return;
                    }

                    decimal netto = 0;
                    if (decimal.TryParse(dgAmounts.Rows[e.RowIndex].Cells["Netto"].Value.ToString(), out netto))
                    {
                        decimal taxRate = 0;
                        var val = dgAmounts.Rows[e.RowIndex].Cells["TaxRate"].Value.ToString();
                        if (decimal.TryParse(val, out taxRate))
                        {
                            decimal vat = Math.Round(netto * (taxRate / 100), 2, MidpointRounding.AwayFromZero);
                            dgAmounts.Rows[e.RowIndex].Cells["Vat"].Value = vat;
                            dgAmounts.Rows[e.RowIndex].Cells["Brutto"].Value = netto + vat;
                            dgAmounts.Update();
                        }
                        else
                        {
                            dgAmounts.Rows[e.RowIndex].Cells["Vat"].Value = 0;
                            dgAmounts.Rows[e.RowIndex].Cells["Brutto"].Value = netto;
                            dgAmounts.Update();
                        }
                    }                    
                }

                // While haltEvents is set, the form is not revalidated. The totals below are still
                // recomputed for every change, including those with row or column index -1.
                if (!haltEvents)
                {
                    ValidateFormWithResult(dgAmounts);
                }
            }            
            CalculateSummary();
        }

        /// <summary>
        /// Entering any TaxRate cell makes that whole column read-only, which is also why
        /// CellValidating skips TaxRate.
        /// </summary>
        private void dgAmounts_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                var column = this.dgAmounts.Columns[e.ColumnIndex];
                if (column.DataPropertyName == "TaxRate")
                {
                    dgAmounts.Columns[e.ColumnIndex].ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Builds the same errors-and-warnings report as btnRegister_Click, passing in the control
        /// that triggered the check. The true/false result is not used; only the text shown in
        /// txtValidationResult changes.
        /// </summary>
        private void ValidateFormWithResult(Control control)
        {
            StringBuilder errors = new StringBuilder();
            StringBuilder warnings = new StringBuilder();
            StringBuilder result = new StringBuilder();

            var valid = ValidateForm(control, ref errors, ref warnings);
            if (errors.Length > 0)
            {
                result.AppendLine("Błędy walidacji:");
                result.AppendLine(errors.ToString());
            }
            if (warnings.Length > 0)
            {
                result.AppendLine("Ostrzeżenia:");
                result.AppendLine(warnings.ToString());
            }
            this.txtValidationResult.Text = result.ToString();
        }

        /// <summary>
        /// Shared change handler for the form's text fields and the document type combo. Editing
        /// either tax id re-derives the document type. Changing the type fills the company's tax id
        /// on its own side and the OCR-read tax id, or empty text, on the other side. haltEvents is
        /// set around those assignments, so the nested TextChanged events return at once and do not
        /// run setDocumentType during the update.
        /// </summary>
        private void txt_TextChanged(object sender, EventArgs e)
        {
            if (this.haltEvents) return;

            if (sender == this.txtPayerTaxid || sender == this.txtSellerTaxid)
            {
                setDocumentType();
            }
            else if (sender == this.cmbDocumentType)
            {
                this.haltEvents = true;
                // Index 2 is the purchase case, where the company is the buyer; index 1 is the
                // sale case, where the company is the seller.
                if (cmbDocumentType.SelectedIndex == 2)
                {
                    this.txtPayerTaxid.Text = MainForm.Company.taxid;
                    if (result.Scalars.ContainsKey(OcrFields.SellerTaxid))
                    {
                        this.txtSellerTaxid.Text = Convert.ToString(result.Scalars[OcrFields.SellerTaxid].Data);
                    }
                    else
                    {
                        this.txtSellerTaxid.Text = "";
                    }
                }
                else if (cmbDocumentType.SelectedIndex == 1)
                {
                    this.txtSellerTaxid.Text = MainForm.Company.taxid;
                    if (result.Scalars.ContainsKey(OcrFields.PayerTaxid))
                    {
                        this.txtPayerTaxid.Text = Convert.ToString(result.Scalars[OcrFields.PayerTaxid].Data);
                    }
                    else
                    {
                        this.txtPayerTaxid.Text = "";
                    }
                }
                this.haltEvents = false;
            }

            ValidateFormWithResult((Control)sender);
        }

        /// <summary>
        /// For documents from the queue, this sends an upload with SkipDocument true and the
        /// document type taken from the third part of the file name. The document is removed
        /// locally only after an OK reply. Files not from the queue, or names with fewer than four
        /// parts, skip the service call and are simply removed. Any failure returns and leaves the
        /// document in the list.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Czy na pewno usnąć dokument z kolejki?", "Pytanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (sourceDocuments[currentDocIndex].OriginalFileName.StartsWith("queue_ocr_"))
                {
                    var fl = sourceDocuments[currentDocIndex].OriginalFileName.Split('_');
                    if (fl.Length >= 4)
                    {
                        try
                        {
                            Cursor = Cursors.WaitCursor;
                            ShowLoadingInfo("Usuwanie dokumentu...");
                            btnRegister.Enabled = false;

                            var service = new JsonService(Settings.Default.UploadServiceUrl, LoginForm.Login, LoginForm.Password, Settings.Default.UploadServiceUseTls13);

                            OcrDocUpload ocrDoc = new OcrDocUpload();
                            ocrDoc.CompanyId = MainForm.Company.id;
                            ocrDoc.CompanyNumber = MainForm.Company.number;
                            ocrDoc.DocumentType = fl[2];
                            ocrDoc.DocumentId = Convert.ToInt32(Path.GetFileNameWithoutExtension(fl[3]));
                            ocrDoc.SkipDocument = true;

                            var requestJson = service.Serialize(ocrDoc);
                            var responseJson = service.Call("upload", requestJson, true);

                            if (service.IsJsonString(responseJson))
                            {
                                var response = service.Deserialise<EK_UploadResult>(responseJson);
                                if (response.status == "OK")
                                {
                                    this.sourceDocuments[this.currentDocIndex].Sent = true;
                                    Cursor = Cursors.Arrow;
                                }
                                else
                                {
                                    Cursor = Cursors.Arrow;
                                    btnRegister.Enabled = true;
                                    HideLoadingInfo();
                                    MessageBox.Show(response.message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                            }
                            else
                            {
                                Cursor = Cursors.Arrow;
                                btnRegister.Enabled = true;
                                HideLoadingInfo();
                                MessageBox.Show(responseJson, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            Cursor = Cursors.WaitCursor;

                        }
                        catch (Exception x)
                        {
                            var err = GetHttpError(x);
                            Cursor = Cursors.Arrow;
                            btnRegister.Enabled = true;
                            HideLoadingInfo();
                            MessageBox.Show(string.IsNullOrEmpty(err) ? x.Message : err, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }

                // Applies the same end-of-list rule as the queue check in btnRegister_Click: the
                // form ends with OK when the removed document was the last one, and otherwise the
                // next document is loaded.
                var docToRemove = sourceDocuments[currentDocIndex];
                sourceDocuments.Remove(docToRemove);
                if (currentDocIndex + 1 > sourceDocuments.Count)
                    this.DialogResult = DialogResult.OK;
                else
                    LoadDocumentImage();
            }
        }

        private void btnCurrencyUSD_Click(object sender, EventArgs e)
        {
            this.txtCurrency.Text = "USD";
        }

        /// <summary>
        /// In a MaskedTextBox, '0' means a required digit, so the checked mask asks for 26 digits
        /// grouped as 2 and then six groups of 4. Unchecking clears the mask, so any text is
        /// accepted.
        /// </summary>
        private void cbxPL_IBAN_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbxPL_IBAN.Checked)
            {
                this.txtBankAccountNo.Mask = "00 0000 0000 0000 0000 0000 0000";
            }
            else
            {
                this.txtBankAccountNo.Mask = "";
            }
        }

        /// <summary>
        /// Compares the upper-cased input with each entry in turn, so "usd" matches "USD". Only
        /// exact three-letter codes from the array return true.
        /// </summary>
        private bool IsValidCurrency(string currency)
        {
            var latestISOList = new string[] { "AFN", "ALL", "DZD", "EUR", "AOA", "XCD", "XCD", "SAR", "ARS", "AMD", "AWG", "AUD", "EUR", "AZN", "BSD", "BHD", "BDT", "BBD", "EUR", "BZD", "XOF", "BMD", "BTN", "INR", "BYR", "BOB", "BOV", "BWP", "BAM", "BRL", "BND", "USD", "USD", "XOF", "BIF", "BGN", "MKD", "CLF", "CLP", "CNY", "HRK", "ANG", "EUR", "XAF", "EUR", "CZK", "USD", "DKK", "CDF", "XCD", "DJF", "EGP", "USD", "ERN", "EUR", "SZL", "ETB", "FKP", "FJD", "PHP", "EUR", "EUR", "EUR", "XAF", "GMD", "GEL", "GHS", "GIP", "EUR", "XCD", "DKK", "USD", "GBP", "GYD", "EUR", "EUR", "GTQ", "GNF", "XOF", "XAF", "HTG", "USD", "EUR", "EUR", "USD", "HNL", "HKD", "INR", "IDR", "IQD", "IRR", "EUR", "ISK", "ILS", "JMD", "JPY", "YER", "GBP", "JOD", "KYD", "KHR", "XAF", "CAD", "QAR", "KZT", "KES", "KGS", "AUD", "COP", "COU", "KMF", "XAF", "KPW", "KRW", "CRC", "XUA", "CUC", "CUP", "KWD", "LAK", "LSL", "ZAR", "LBP", "LRD", "LYD", "CHF", "EUR", "EUR", "MGA", "EUR", "MOP", "MWK", "MVR", "MYR", "XOF", "EUR", "USD", "MAD", "EUR", "MRU", "MUR", "MXN", "MXV", "USD", "XDR", "MMK", "EUR", "MNT", "XCD", "MZN", "MDL", "NAD", "ZAR", "AUD", "NPR", "EUR", "XOF", "NGN", "NIO", "NZD", "AUD", "NOK", "XPF", "NZD", "OMR", "PKR", "USD", "PAB", "USD", "PGK", "PYG", "PEN", "NZD", "XPF", "PLN", "USD", "EUR", "ZAR", "DOP", "XAF", "EUR", "RUB", "RON", "RWF", "MAD", "EUR", "XCD", "XCD", "XCD", "EUR", "SVC", "USD", "WST", "USD", "EUR", "XOF", "RSD", "SCR", "SLL", "SGD", "ANG", "EUR", "XSU", "SOS", "LKR", "USD", "USN", "EUR", "SDG", "SSP", "SRD", "NOK", "SYP", "CHE", "CHF", "CHW", "SEK", "EUR", "EUR", "TJS", "THB", "TWD", "TZS", "USD", "XOF", "NZD", "TOP", "TTD", "TND", "TRY", "TMT", "USD", "AUD", "UGX", "UAH", "EUR", "UYU", "UYI", "UZS", "VUV", "XPF", "VEF", "VND", "XOF", "NOK", "AUD", "GBP", "SHP", "EUR", "NZD", "USD", "AUD", "AUD", "USD", "DKK", "SBD", "CVE", "STN", "HUF", "EUR", "ZMW", "ZWL", "AED", "GBP", "EUR" };
            foreach (string isoCurrency in latestISOList)
                if (currency.ToUpper() == isoCurrency) return true;

            return false;
         }

        /// <summary>
        /// Flips the sign of every filled amount in every row and leaves empty cells empty, so
        /// pressing the button twice restores the original values. The rows are changed directly on
        /// the DataTable, and the totals are then recomputed.
        /// </summary>
        private void btnReverseAmountsSign_Click(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)this.dgAmounts.DataSource;
            if (dt != null)
            {
                foreach(DataRow row in dt.Rows)
                {
                    if (row["Netto"] != null && row["Netto"] != DBNull.Value)
                    {
                        row["Netto"] = Convert.ToDecimal(row["Netto"]) * -1;
                    }
                    if (row["Vat"] != null && row["Vat"] != DBNull.Value)
                    {
                        row["Vat"] = Convert.ToDecimal(row["Vat"]) * -1;
                    }
                    if (row["Brutto"] != null && row["Brutto"] != DBNull.Value)
                    {
                        row["Brutto"] = Convert.ToDecimal(row["Brutto"]) * -1;
                    }
                }
                CalculateSummary();
            }
        }

        /// <summary>
        /// When both tax ids equal the company's, the buyer check wins and the type becomes index
        /// 2. When neither matches, the current selection is kept. Both sides are compared without
        /// dashes and spaces.
        /// </summary>
        private void setDocumentType()
        {
            if (this.txtPayerTaxid.Text.Replace("-", "").Replace(" ", "") == MainForm.Company.taxid.Replace("-", "").Replace(" ", ""))
            {
                this.cmbDocumentType.SelectedIndex = 2;
            }
            else if (this.txtSellerTaxid.Text.Replace("-", "").Replace(" ", "") == MainForm.Company.taxid.Replace("-", "").Replace(" ", ""))
            {
                this.cmbDocumentType.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Marking every key press as handled keeps typed characters from changing the combo box,
        /// so the type changes only through the list or from code.
        /// </summary>
        private void cmbDocumentType_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = true;
        }

        private void btnAddTaxRate23_Click(object sender, EventArgs e)
        {
            SetTaxRate("23");
        }

        private void btnAddTaxRate8_Click(object sender, EventArgs e)
        {
            SetTaxRate("8");
        }

        private void btnAddTaxRate5_Click(object sender, EventArgs e)
        {
            SetTaxRate("5");
        }

        /// <summary>
        /// Shows the source file name and copies it to the clipboard only when the user answers
        /// Yes.
        /// </summary>
        private void llOriginalFileName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (MessageBox.Show("Plik źródłowy: " + sourceDocuments[currentDocIndex].OriginalFileName + "\r\n\r\nCzy skopiować nazwę pliku źródłowego do schowka?", "Inforamcja", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                Clipboard.SetText(sourceDocuments[currentDocIndex].OriginalFileName);
            }
        }

        private void OcrDocumentForm_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Opens the language menu anchored at the bottom-left corner of btnDetectedLang, because
        /// the y offset equals that button's height.
        /// </summary>
        private void btnChangeLanguage_Click(object sender, EventArgs e)
        {
            this.cmsLanguages.Show(this.btnDetectedLang, 0, this.btnDetectedLang.Height);
        }

        /// <summary>
        /// Whenever the grid gets a new data source, the totals are recomputed, so they always
        /// match the rows loaded for the current document.
        /// </summary>
        private void dgAmounts_DataSourceChanged(object sender, EventArgs e)
        {
            CalculateSummary();
        }

        private void dgAmounts_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
        }
    }
}
