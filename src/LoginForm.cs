/*
 * Asks for a login and password, checks them by fetching the company list from the upload service,
 * and keeps them in public static fields that later service calls read. On success it hides itself
 * and shows MainForm with those companies. The settings button opens SettingsForm modally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OcrDocs.Properties;

namespace OcrDocs
{
    public partial class LoginForm : Form
    {
        /// <summary>
        /// Credentials checked with the service, used by every later call.
        /// </summary>
        public static string Login;
        public static string Password;

        public LoginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The credentials are checked by fetching the companies the login may work for; on
        /// success MainForm opens with them and closing it ends the program.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Empty fields are rejected before any network call; text made only of spaces still
            // passes both checks.
            if (txtLogin.Text == "")
            {
                MessageBox.Show("Podaj login!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (txtPassword.Text == "")
            {
                MessageBox.Show("Podaj hasło!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            List<EK_Company> companies;
            try
            {
                // The call runs on the UI thread, so the wait cursor is the only sign of progress
                // while it blocks.
                this.Cursor = Cursors.WaitCursor;
                companies = GetCompanies(txtLogin.Text, txtPassword.Text);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                // A message taken from the exception is preferred; a null or empty one falls back
                // to ex.Message.
                string msg = OcrDocumentForm.GetHttpError(ex);
                MessageBox.Show(string.IsNullOrEmpty(msg) ? ex.Message : msg, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            this.Cursor = Cursors.Default;
            // The fields are set only after the service accepted the pair, so
            // MainForm.LoadVehicles reuses values already checked.
            Login = txtLogin.Text;
            Password = txtPassword.Text;
            MainForm mainForm = new MainForm(companies);
            // The hidden login form is closed by this handler when MainForm closes.
            mainForm.FormClosed += (s, a) => this.Close();
            this.Hide();
            mainForm.Show();
        }

        /// <summary>
        /// The endpoint URL and TLS flag are read from settings on every call, so a change made in
        /// SettingsForm applies to the next login attempt.
        /// </summary>
        private static List<EK_Company> GetCompanies(string login, string password)
        {
            JsonService service = new JsonService(Settings.Default.UploadServiceUrl, login, password, Settings.Default.UploadServiceUseTls13);
            return service.Deserialise<List<EK_Company>>(service.Call("companies", "", false));
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            using (SettingsForm form = new SettingsForm())
            {
                form.ShowDialog(this);
            }
        }
    }
}
