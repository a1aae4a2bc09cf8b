/*
 * Downloads the OCR document queue for the current company and saves each queued document as a PDF
 * in a cache folder beside the executable, showing progress in a label and two bars. The Shown
 * handler does all the work on the UI thread. It first asks the JSON service for the queue list,
 * then fetches each document with its own authenticated GET request and streams it to disk. The
 * result is reported through DialogResult: Ignore for an empty queue, OK once every file is
 * written, and Abort after any exception, which is shown in a message box first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace OcrDocs
{
  public class DownloadOcrQueueForm : Form
  {
    private PictureBox pictureBox1;
    private Label lbProgress;
    private ProgressBar progressBar1;
    private System.ComponentModel.IContainer components = null;
    private ProgressBar progressBar2;

    public DownloadOcrQueueForm()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Runs after the dialog is first displayed, so it is visible before the blocking network calls
    /// start; since no worker thread is used, the DoEvents calls between steps are what let the
    /// label and bars repaint.
    /// </summary>
    private void DownloadOcrQueueForm_Shown(object sender, EventArgs e)
    {
      Application.DoEvents();
      try
      {
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        string appVersion = executingAssembly.GetName().Version.ToString();
        // The folder is created on demand, and files already in it are kept; a new file with the
        // same name overwrites the old one through FileMode.Create.
        string queuePath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "cache", "ocr-queue");
        if (!Directory.Exists(queuePath))
          Directory.CreateDirectory(queuePath);
        this.lbProgress.Text = "Pobieram kolejkę ocr...";
        Application.DoEvents();
        JsonService jsonService = new JsonService(Properties.Settings.Default.UploadServiceUrl, LoginForm.Login, LoginForm.Password, Properties.Settings.Default.UploadServiceUseTls13);
        // The queue is requested for the company selected in MainForm; a reply that is not JSON is
        // put into the thrown error as raw text.
        string queueJson = jsonService.Call("queue?CompanyNumber=" + MainForm.Company.number.ToString(), "", false);
        if (jsonService.IsJsonString(queueJson))
        {
          List<EK_OcrQueue> queue = jsonService.Deserialise<List<EK_OcrQueue>>(queueJson);
          if (queue.Count == 0)
          {
            this.DialogResult = DialogResult.Ignore;
          }
          else
          {
            // progressBar1 counts documents and is set before each download, so with 3 items it
            // shows 1, 2, then 3 for the item in progress.
            this.progressBar1.Maximum = queue.Count;
            int documentNumber = 1;
            foreach (EK_OcrQueue queueItem in queue)
            {
              this.progressBar1.Value = documentNumber;
              this.lbProgress.Text = string.Format("Pobieram dokument {0} z {1}", documentNumber, queue.Count);
              Application.DoEvents();
              System.Net.WebRequest webRequest = System.Net.WebRequest.Create(Properties.Settings.Default.UploadServiceUrl + "queue-get-file?DocumentID=" + queueItem.DocumentID.ToString());
              webRequest.Method = "GET";
              // Each file request carries its own Basic credentials, built from the login form's
              // user and password, plus the application version header, instead of going through
              // JsonService.
              string base64String = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}", LoginForm.Login, LoginForm.Password)));
              webRequest.Headers.Add(System.Net.HttpRequestHeader.Authorization, "Basic " + base64String);
              webRequest.Headers.Add("OcrDocsVersion", appVersion);
              System.Net.WebResponse response = webRequest.GetResponse();
              // Any status other than 200 stops the whole loop, and files saved earlier stay in
              // the folder.
              if (((System.Net.HttpWebResponse) response).StatusCode != System.Net.HttpStatusCode.OK)
              {
                string statusDescription = ((System.Net.HttpWebResponse) response).StatusDescription;
                response.Close();
                throw new Exception(statusDescription);
              }
              // progressBar2 tracks the bytes of the current file, with its maximum taken from the
              // server's FileSize header.
              this.progressBar2.Maximum = Convert.ToInt32(response.Headers["FileSize"]);
              int bytesRead = 0;
              using (Stream responseStream = response.GetResponseStream())
              {
                // The name joins type, ID and vehicle; an item with ID 15 and no vehicle ID gets a
                // name ending in _15_0.pdf.
                string fileName = string.Format("queue_ocr_{0}_{1}_{2}.pdf", queueItem.DocumentType, queueItem.DocumentID, string.IsNullOrEmpty(queueItem.VehicleID) ? "0" : queueItem.VehicleID);
                string filePath = Path.GetFullPath(Path.Combine(queuePath, fileName));
                // The resolved path must lie directly in the queue folder, compared
                // case-insensitively; a type or vehicle value with separators or .. would move it
                // elsewhere, so such an item stops the download.
                if (!string.Equals(Path.GetDirectoryName(filePath), Path.GetFullPath(queuePath), StringComparison.OrdinalIgnoreCase))
                {
                  response.Close();
                  throw new Exception("Nieprawidłowa nazwa pliku: " + fileName);
                }
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                {
                  byte[] buffer = new byte[4096];
                  int count;
                  // Reads 4096-byte chunks until Read returns 0, the end of the response stream.
                  do
                  {
                    count = responseStream.Read(buffer, 0, buffer.Length);
                    if (count > 0)
                      fileStream.Write(buffer, 0, count);
                    bytesRead += count;
                    this.progressBar2.Value = bytesRead;
                    Application.DoEvents();
                  }
                  while (count != 0);
                  fileStream.Close();
                }
              }
              ++documentNumber;
              response.Close();
              Thread.Sleep(50);
            }
            Thread.Sleep(200);
            Application.DoEvents();
            // Setting DialogResult closes a modally shown form and tells the caller that the queue
            // is on disk.
            this.DialogResult = DialogResult.OK;
          }
        }
        else
          throw new Exception("Nieokreślony błąd: " + queueJson);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        this.DialogResult = DialogResult.Abort;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lbProgress = new Label();
      this.progressBar1 = new ProgressBar();
      this.progressBar2 = new ProgressBar();
      this.pictureBox1 = new PictureBox();
      ((System.ComponentModel.ISupportInitialize) this.pictureBox1).BeginInit();
      this.SuspendLayout();
      this.lbProgress.AutoSize = true;
      this.lbProgress.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 238);
      this.lbProgress.Location = new System.Drawing.Point(57, 21);
      this.lbProgress.Name = "lbProgress";
      this.lbProgress.Size = new System.Drawing.Size(47, 15);
      this.lbProgress.TabIndex = 4;
      this.lbProgress.Text = "Gotowy";
      this.progressBar1.Location = new System.Drawing.Point(12, 52);
      this.progressBar1.MarqueeAnimationSpeed = 0;
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new System.Drawing.Size(389, 23);
      this.progressBar1.Step = 1;
      this.progressBar1.Style = ProgressBarStyle.Continuous;
      this.progressBar1.TabIndex = 3;
      this.progressBar2.Location = new System.Drawing.Point(12, 81);
      this.progressBar2.MarqueeAnimationSpeed = 0;
      this.progressBar2.Name = "progressBar2";
      this.progressBar2.Size = new System.Drawing.Size(389, 23);
      this.progressBar2.Step = 1;
      this.progressBar2.Style = ProgressBarStyle.Continuous;
      this.progressBar2.TabIndex = 6;
      this.pictureBox1.Image = Properties.Resources.Download_32x32;
      this.pictureBox1.Location = new System.Drawing.Point(12, 12);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(39, 34);
      this.pictureBox1.TabIndex = 5;
      this.pictureBox1.TabStop = false;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(413, 116);
      this.ControlBox = false;
      this.Controls.Add(this.progressBar2);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.lbProgress);
      this.Controls.Add(this.progressBar1);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = nameof (DownloadOcrQueueForm);
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Pobieram kolejkę dokumentów OCR";
      this.Shown += new EventHandler(this.DownloadOcrQueueForm_Shown);
      ((System.ComponentModel.ISupportInitialize) this.pictureBox1).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
