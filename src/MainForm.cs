/*
 * Lets the logged-in user pick a company and sends document files through OCR for it. Picking a
 * company loads its vehicles, which enables both ways of adding files: a file dialog or the
 * downloaded OCR queue. Either way the files pass through PrepareSingleDocFilesForm, are recorded
 * in a new SentProcessState and are opened in OcrDocumentForm, and the state is saved once that
 * form closes. On first showing, a saved state with unsent documents can be resumed instead.
 * Company, Vehicles and SentProcessState are public static, and files live in a cache folder
 * beside the executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using OcrDocs.Properties;

namespace OcrDocs
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The chosen company, its vehicles and the state of the documents being sent.
        /// </summary>
        public static EK_Company Company;
        public static List<EK_Vehicle> Vehicles;
        public static SentProcessState SentProcessState;

        /// <summary>
        /// Recomputed on each access from the executable's folder, for example a program in D:\Ocr
        /// gives D:\Ocr\cache.
        /// </summary>
        private static string CachePath
        {
            get { return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "cache"); }
        }

        public MainForm(List<EK_Company> companies)
        {
            InitializeComponent();
            // No item is selected here, so both action buttons stay disabled until a selection
            // loads vehicles.
            foreach (EK_Company company in companies)
                cmbCompany.Items.Add(company);
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Creating an existing directory does nothing, so this is harmless on every start.
            Directory.CreateDirectory(CachePath);
        }

        /// <summary>
        /// A saved state with unsent documents is offered for resuming; a refused offer removes it.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            SentProcessState state = SentProcessState.Load();
            if (state == null)
                return;
            // A state whose documents are all sent is neither offered nor removed.
            List<SourceDocument> unsent = state.SourceDocuments.FindAll(d => !d.Sent);
            if (unsent.Count == 0)
                return;
            if (MessageBox.Show(string.Format("Liczba niewysłanych dokumentów firmy {0}: {1}.\r\nCzy wznowić ich wysyłanie?", state.Company.name, unsent.Count), "Pytanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                SentProcessState.Remove();
                return;
            }
            // On failure LoadVehicles has already shown the error, and the saved state is left in
            // place.
            if (!LoadVehicles(state.Company))
                return;
            // Sent documents are dropped from the state before it becomes current, so the later
            // Save keeps only the resumed ones; the combo box selection and buttons are not
            // changed by resuming.
            state.SourceDocuments = unsent;
            SentProcessState = state;
            ShowOcrDocumentForm(unsent);
        }

        private void cmbCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A failed load disables both buttons, while Company and Vehicles keep their earlier
            // values because LoadVehicles assigns them only on success.
            bool loaded = LoadVehicles((EK_Company)cmbCompany.SelectedItem);
            btnAddFiles.Enabled = loaded;
            btnDownloadQueue.Enabled = loaded;
        }

        /// <summary>
        /// Makes the company the current one once its vehicles are loaded.
        /// </summary>
        private bool LoadVehicles(EK_Company company)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                JsonService service = new JsonService(Settings.Default.UploadServiceUrl, LoginForm.Login, LoginForm.Password, Settings.Default.UploadServiceUseTls13);
                // If the call or deserialisation throws, neither Vehicles nor Company is changed.
                Vehicles = service.Deserialise<List<EK_Vehicle>>(service.Call("vehicles?CompanyNumber=" + company.number.ToString(), "", false));
                Company = company;
                return true;
            }
            catch (Exception ex)
            {
                string msg = OcrDocumentForm.GetHttpError(ex);
                MessageBox.Show(string.IsNullOrEmpty(msg) ? ex.Message : msg, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                ProcessFiles(openFileDialog1.FileNames);
        }

        private void btnDownloadQueue_Click(object sender, EventArgs e)
        {
            DialogResult result;
            using (DownloadOcrQueueForm form = new DownloadOcrQueueForm())
            {
                result = form.ShowDialog(this);
            }
            // Ignore means the queue was empty and OK means files were placed in cache/ocr-queue;
            // any other result does nothing.
            if (result == DialogResult.Ignore)
                MessageBox.Show("Kolejka dokumentów OCR jest pusta.", "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else if (result == DialogResult.OK)
                ProcessFiles(Directory.GetFiles(Path.Combine(CachePath, "ocr-queue"), "queue_ocr_*"));
        }

        /// <summary>
        /// Prepares the files in the cache, saves a new state for them and opens them for OCR.
        /// </summary>
        private void ProcessFiles(string[] fileNames)
        {
            List<SourceDocument> documents;
            using (PrepareSingleDocFilesForm form = new PrepareSingleDocFilesForm(fileNames))
            {
                // A cancelled dialog or zero prepared documents leaves the current
                // SentProcessState untouched.
                if (form.ShowDialog(this) != DialogResult.OK || form.SourceDocuments.Count == 0)
                    return;
                documents = form.SourceDocuments;
            }
            // Any earlier state is replaced by one for the current company.
            SentProcessState = SentProcessState.Create(documents, Company);
            ShowOcrDocumentForm(documents);
        }

        /// <summary>
        /// The state still set after the form closes is saved again, so the Sent marks last.
        /// </summary>
        private void ShowOcrDocumentForm(List<SourceDocument> documents)
        {
            using (OcrDocumentForm form = new OcrDocumentForm(documents))
            {
                form.ShowDialog(this);
            }
            // If SentProcessState has been set to null while the form was open, nothing is saved.
            if (SentProcessState != null)
                SentProcessState.Save();
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            using (SettingsForm form = new SettingsForm())
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// Deletes the files of the cache and of cache/ocr-queue except the page files of the
        /// saved state's documents.
        /// </summary>
        public static void DeleteUnusedCacheFiles()
        {
            // Full paths compared without case, so a page file named by a relative path or
            // different casing still matches its file on disk.
            HashSet<string> needed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The state is read from storage, not from the in-memory SentProcessState, so only
            // what was last saved protects files.
            SentProcessState state = SentProcessState.Load();
            if (state != null)
                foreach (SourceDocument document in state.SourceDocuments)
                    foreach (ImagePage page in document.Pages)
                        needed.Add(Path.GetFullPath(page.FileName));
            // Only files directly inside these two folders are deleted; missing folders are
            // skipped and subfolders are untouched.
            foreach (string dir in new string[] { CachePath, Path.Combine(CachePath, "ocr-queue") })
            {
                if (!Directory.Exists(dir))
                    continue;
                foreach (string file in Directory.GetFiles(dir))
                    if (!needed.Contains(Path.GetFullPath(file)))
                        File.Delete(file);
            }
        }
    }
}
