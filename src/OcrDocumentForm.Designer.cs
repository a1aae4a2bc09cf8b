using OcrDocs.Helpers;
using OcrDocsModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OcrDocs
{
    public partial class OcrDocumentForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void miCalcFromBrutto_Click(object sender, EventArgs e)
        {
            decimal vatValue = 0;
            decimal nettoValue = 0;
            decimal vatRate = 0;

            System.Data.DataRow dR = ((System.Data.DataRowView)dgAmounts.CurrentRow.DataBoundItem).Row;

            if (dR[nameof(Brutto)] == System.DBNull.Value)
                return;

            decimal bruttoValue = Math.Round(Convert.ToDecimal(dR[nameof(Brutto)]), 2, MidpointRounding.AwayFromZero);
            string vatRateS = Convert.ToString(dR[nameof(TaxRate)]);

            if (decimal.TryParse(vatRateS, out vatRate) && vatRate != 0)
            {
                nettoValue = Math.Round(bruttoValue / (1 + (vatRate / 100)), 2, MidpointRounding.AwayFromZero);
            }
            else
            {
                nettoValue = bruttoValue;
            }

            vatValue = bruttoValue - nettoValue;

            dR[nameof(Brutto)] = bruttoValue;
            dR[nameof(Netto)] = nettoValue;
            dR[nameof(Vat)] = vatValue;

            dgAmounts.Refresh();

            CalculateSummary();
            ValidateFormWithResult(dgAmounts);
        }

        private void btnSetIssueDate_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetIssueDate), (Button)sender);
        }

        private void SetCmsAllDates(string source, Button button)
        {
            cmsAllDates.Items.Clear();

            Dictionary<string, DateTime> dictDates = new Dictionary<string, DateTime>();

            string currDate;

            foreach (var d in allDates)
            {
                if (((DateTime)d.Data < DateTime.Now.AddYears(-2)) || ((DateTime)d.Data > DateTime.Now.AddYears(2)))
                {
                    continue;
                }

                currDate = ((DateTime)d.Data).ToString("yyyy-MM-dd");

                if (!dictDates.ContainsKey(currDate))
                {
                    dictDates.Add(currDate, (DateTime)d.Data);
                }
            }

            var sortedDictDates = dictDates.OrderBy(key => key.Key);

            Dictionary<string, DateTime> sortedAllDates = sortedDictDates.ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);

            foreach (string s in sortedAllDates.Keys)
            {
                currDate = s;

                ToolStripMenuItem allDatesItem = new ToolStripMenuItem();

                allDatesItem.Text = currDate;
                allDatesItem.Tag = dictDates[currDate];
                allDatesItem.ToolTipText = source;

                allDatesItem.Click += cmsAllDatesItem_Click;

                cmsAllDates.Items.Add(allDatesItem);
            }

            if (source == nameof(btnSetReceiptDate))
            {
                ToolStripSeparator toolStripSeparator = new ToolStripSeparator();

                cmsAllDates.Items.Add(toolStripSeparator);

                ToolStripMenuItem allDatesItem = new ToolStripMenuItem();

                allDatesItem.Text = DateTime.Now.ToString("yyyy-MM-dd") + " (bieżąca)";
                allDatesItem.Tag = DateTime.Now.ToString("yyyy-MM-dd");
                allDatesItem.ToolTipText = nameof(btnSetReceiptDate);

                allDatesItem.Click += cmsAllDatesItem_Click;

                cmsAllDates.Items.Add(allDatesItem);
            }

            cmsAllDates.Show(button, 0, button.Height);
        }

        private void cmsAllDatesItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;

            if (item.ToolTipText == nameof(btnSetIssueDate))
            {
                txtIssueDate.Text = item.Text;
            }
            else if (item.ToolTipText == nameof(btnSetSaleDate))
            {
                txtSaleDate.Text = item.Text;
            }
            else if (item.ToolTipText == nameof(btnSetPayemntTerm))
            {
                txtPaymentTerm.Text = item.Text;
            }
            else if (item.ToolTipText == nameof(btnSetReceiptDate))
            {
                txtReceiptDate.Text = item.Text;
            }
        }

        private void btnSetSaleDate_Click_1(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetSaleDate), (Button)sender);
        }

        private void btnSetPayemntTerm_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetPayemntTerm), (Button)sender);
        }

        private void txtPaymentTermAddDays_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                btnSetPaymentTerm1.PerformClick();
            }
        }

        private void btnPmCash_Click(object sender, EventArgs e)
        {
            txtPaymentName.Text = "GOTÓWKA";
        }

        private void btnPmTransfer_Click(object sender, EventArgs e)
        {
            txtPaymentName.Text = "PRZELEW";
        }

        private void btnPmCrediCard_Click(object sender, EventArgs e)
        {
            txtPaymentName.Text = "KARTA";

        }

        private void btnCheckDoc_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtInvoiceNo.Text) ||
                cmbDocumentType.SelectedIndex <= 0 ||
                !(((cmbDocumentType.SelectedIndex == 1) && !string.IsNullOrEmpty(txtPayerTaxid.Text)) ||
                  ((cmbDocumentType.SelectedIndex == 2) && !string.IsNullOrEmpty(txtSellerTaxid.Text))) ||
                string.IsNullOrEmpty(txtIssueDate.Text.Replace("-", "").Replace(" ", ""))
                )
            {
                MessageBox.Show("Aby sprawdzić czy dokument już istnieje w systemie eKsięgowy, należy uzupełnić pola:\r\n" +
                                "- numer faktury,\r\n" +
                                "- typ dokumentu,\r\n" +
                                "- nip nabywcy dla typu dokumentu \"sprzedażowy\",\r\n" +
                                "- lub nip sprzedawcy dla typu dokumentu \"zakupowy\",\r\n" +
                                "- data wystawienia",
                                "Błąd",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            this.Cursor = Cursors.WaitCursor;


            try
            {
                if (DocumentAlreadyRegistered(txtInvoiceNo.Text, cmbDocumentType.SelectedIndex, txtPayerTaxid.Text, txtSellerTaxid.Text, txtIssueDate.Text))
                {
                    this.Cursor = Cursors.Arrow;
                    MessageBox.Show(string.Format("Dokument o numerze {0} został już zarejestrowany w systemie eKsięgowy!", txtInvoiceNo.Text),
                    "Ostrzeżenie",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("Można zarejestować dokument o numerze {0}.", txtInvoiceNo.Text),
                    "Informacja",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                    this.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                string msg = GetHttpError(ex);

                this.Cursor = Cursors.Arrow;

                MessageBox.Show(string.IsNullOrEmpty(msg) ? ex.Message : msg,
                    "Błąd",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return;
            }
        }

        private string GetHttpError(Exception ex)
        {
            string msg = null;

            if (ex is System.Net.WebException)
            {
                System.Net.WebException wex = (System.Net.WebException)ex;

                if (wex.Response != null)
                {
                    using (var stream = wex.Response.GetResponseStream())
                    {
                        var sr = new System.IO.StreamReader(stream);
                        msg = sr.ReadToEnd();
                    }

                    wex.Response.Close();
                }
            }

            return msg;
        }

        private void btnSetReceiptDate_Click(object sender, EventArgs e)
        {
            SetCmsAllDates(nameof(btnSetReceiptDate), (Button)sender);
        }

        private void txtCurrencyRate_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void txtCurrencyRate_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != ',' && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
                return;
            }
            else
            {
                if (char.IsPunctuation(e.KeyChar) && txtCurrencyRate.Text.Contains(','))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void OcrDocumentForm_SizeChanged(object sender, EventArgs e)
        {
            if (this.Height < 910)
            {
                if (txtValidationResult.Height > 50)
                {
                    txtValidationResult.Height = 50;
                    panel1.Top -= 70;
                    panel1.Height += 70;
                }
            }
            else
            {
                if (txtValidationResult.Height < 120)
                {
                    txtValidationResult.Height = 120;
                    panel1.Top += 70;
                    panel1.Height -= 70;
                }
            }
        }

        private void btnSetReceiptDate1_Click(object sender, EventArgs e)
        {
            txtReceiptDate.Text = txtIssueDate.Text;
        }
    }
}
