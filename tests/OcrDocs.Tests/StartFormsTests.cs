using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using OcrDocs.AccountingService;
using OcrDocs.Properties;
using Xunit;
using static OcrDocs.Tests.TestSupport;

namespace OcrDocs.Tests
{
    public class StartFormsTests : IDisposable
    {
        private readonly AccountingServer server;
        private readonly string data;
        /// <summary>
        /// A new GUID per instance, so tests never share saved state or settings files.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "ocrdocs-start-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The original values are kept so Dispose can restore them. A null value given back to
        /// SetEnvironmentVariable removes the variable again.
        /// </summary>
        private readonly string[] xdg = { Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), Environment.GetEnvironmentVariable("XDG_DATA_HOME") };

        public StartFormsTests()
        {
            // ApplicationData (saved state) and the settings file follow these under Mono.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, ".local", "share"));
            Directory.CreateDirectory(home);
            data = TestSupport.CopyServiceData();
            // StartService also writes the service's address into
            // Settings.Default.UploadServiceUrl.
            server = TestSupport.StartService(data);
        }

        public void Dispose()
        {
            server.Stop();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", xdg[0]);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg[1]);
            Directory.Delete(home, true);
            Directory.Delete(data, true);
        }

        private static void Call(object o, string name)
        {
            // The form itself is passed as the sender, as Windows Forms does for its own events.
            TestSupport.Call(o, name, o, EventArgs.Empty);
        }

        /// <summary>
        /// Runs the handler and answers the message box it shows; returns the box's text.
        /// </summary>
        private static string CallAnswering(object o, string name, DialogResult answer)
        {
            List<string> texts = new List<string>();
            using (TestSupport.AnswerMessageBoxes(answer, texts))
                Call(o, name);
            // Null when the handler showed no message box.
            return texts.Count > 0 ? texts[0] : null;
        }

        [Fact]
        public void SettingsFormSavesUrlWithTrailingSlash()
        {
            using (SettingsForm form = new SettingsForm())
            {
                Call(form, "SettingsForm_Load");
                // Surrounding spaces and a missing slash: the saved value is trimmed and ends with
                // "/".
                Get<TextBox>(form, "txtUploadServiceUrl").Text = " http://127.0.0.1:8090 ";
                Call(form, "btnSave_Click");
            }
            // Reload reads the saved settings back, so the check proves the value was written
            // rather than only held in memory.
            Settings.Default.Reload();
            Assert.Equal("http://127.0.0.1:8090/", Settings.Default.UploadServiceUrl);
        }

        [Fact]
        public void LoginFormRefusesWrongPasswordThenOpensMainFormWithCompanies()
        {
            // Cleared first, so the null check below shows that a refused login left it unset.
            LoginForm.Login = null;
            using (LoginForm form = new LoginForm())
            {
                Get<TextBox>(form, "txtLogin").Text = "jan";
                Get<TextBox>(form, "txtPassword").Text = "zle";
                Assert.Equal("Nieprawidłowy login lub hasło.", CallAnswering(form, "btnLogin_Click", DialogResult.OK));
                Assert.Null(LoginForm.Login);
                Get<TextBox>(form, "txtPassword").Text = "tajne123";
                Call(form, "btnLogin_Click");
                Assert.Equal("tajne123", LoginForm.Password);
                // A successful login opens MainForm, which is found among the open forms by its
                // name.
                MainForm main = (MainForm)Application.OpenForms["MainForm"];
                ComboBox companies = Get<ComboBox>(main, "cmbCompany");
                Assert.Equal(2, companies.Items.Count);
                // Selecting the second company sets the static MainForm.Company and loads that
                // company's vehicles into MainForm.Vehicles.
                companies.SelectedIndex = 1;
                Assert.Equal(102, MainForm.Company.number);
                Assert.Equal(new[] { "WX12345", "KR7788A" }, MainForm.Vehicles.ConvertAll(v => v.NR_REJ));
                main.Close();
            }
        }

        [Fact]
        public void MainFormRefusedResumeRemovesSavedState()
        {
            SourceDocument doc = new SourceDocument { Id = "1", OriginalFileName = "a.png" };
            // Saves a pending state of one document for company 102, which MainForm_Shown then
            // offers to resume.
            SentProcessState.Create(new List<SourceDocument> { doc }, new EK_Company { number = 102, name = "Beta Transport s.c." });
            using (MainForm form = new MainForm(new List<EK_Company>()))
            {
                // The prompt names the company and its document count; answering No must delete
                // the saved state.
                Assert.Contains("Beta Transport s.c.: 1", CallAnswering(form, "MainForm_Shown", DialogResult.No));
            }
            Assert.Null(SentProcessState.Load());
        }

        [Fact]
        public void DeleteUnusedCacheFilesKeepsOnlySavedPages()
        {
            string cache = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "cache");
            Directory.CreateDirectory(Path.Combine(cache, "ocr-queue"));
            // kept is referenced by a page in the saved state, while copy is referenced by
            // nothing.
            string kept = Path.Combine(cache, Guid.NewGuid() + ".png"), copy = Path.Combine(cache, Guid.NewGuid() + ".pdf");
            string queued = Path.Combine(cache, "ocr-queue", "queue_ocr_sale_1_0.pdf");
            foreach (string file in new[] { kept, copy, queued })
                File.WriteAllText(file, "");
            SourceDocument doc = new SourceDocument { Id = "1", OriginalFileName = "a.pdf" };
            doc.Pages.Add(new ImagePage { FileName = kept });
            SentProcessState.Create(new List<SourceDocument> { doc }, new EK_Company { number = 101 });
            // Removes cache files that no saved page refers to, including everything in ocr-queue.
            MainForm.DeleteUnusedCacheFiles();
            // GetFiles lists only the top level of cache, so this check ignores the ocr-queue
            // folder, which is checked next.
            Assert.Equal(new[] { kept }, Directory.GetFiles(cache));
            Assert.Empty(Directory.GetFiles(Path.Combine(cache, "ocr-queue")));
            // Once the state is removed, no page refers to kept, so the next clean-up deletes it
            // as well.
            SentProcessState.Remove();
            MainForm.DeleteUnusedCacheFiles();
            Assert.Empty(Directory.GetFiles(cache));
        }
    }
}
