/*
 * Shows the program settings in a dialog. The controls are filled from Settings.Default when the
 * form loads. Save validates the URL, writes all four values back, persists them and closes with
 * DialogResult.OK.
 */
using System;
using System.Windows.Forms;
using OcrDocs.Properties;

namespace OcrDocs
{
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();
        }

        private void SettingsForm_Load(object sender, EventArgs e)
        {
            txtUploadServiceUrl.Text = Settings.Default.UploadServiceUrl;
            cbxUploadServiceUseTls13.Checked = Settings.Default.UploadServiceUseTls13;
            // Assigning a stored DPI outside the control's range of 1 to 1200 throws
            // ArgumentOutOfRangeException from NumericUpDown.
            numPdfToPngConfDpi.Value = Settings.Default.PdfToPngConfDpi;
            cbxColorizeDataLabels.Checked = Settings.Default.ColorizeDataLabels;
        }

        /// <summary>
        /// The URL is stored with a trailing slash, because DownloadOcrQueueForm joins the call
        /// name straight onto it.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            string url = txtUploadServiceUrl.Text.Trim();
            // A URL of only spaces trims to empty, shows an error and returns with nothing saved
            // and the form still open.
            if (url == "")
            {
                MessageBox.Show("Podaj adres usługi!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!url.EndsWith("/"))
                url += "/";
            Settings.Default.UploadServiceUrl = url;
            Settings.Default.UploadServiceUseTls13 = cbxUploadServiceUseTls13.Checked;
            Settings.Default.PdfToPngConfDpi = (int)numPdfToPngConfDpi.Value;
            Settings.Default.ColorizeDataLabels = cbxColorizeDataLabels.Checked;
            Settings.Default.Save();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing without setting DialogResult leaves the result Cancel for a caller using
            // ShowDialog.
            this.Close();
        }
    }
}
