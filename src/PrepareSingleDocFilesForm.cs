/*
 * Runs as a progress dialog that turns the chosen files into SourceDocument records when it is
 * first shown. Each file is copied into the cache folder under a new GUID name. PDFs are converted
 * to one PNG per page by an external tool, multi-page TIFFs are split into frames, and any other
 * file becomes a single page. The work is dealt round-robin into one bucket per processor and
 * processed in parallel. A timer copies the shared finished counter into the progress bar while
 * the work runs. The form closes itself by setting DialogResult, and the caller reads
 * SourceDocuments afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using OcrDocs.Properties;

namespace OcrDocs
{
    public partial class PrepareSingleDocFilesForm : Form
    {
        private string[] fileNames;
        public List<SourceDocument> SourceDocuments
        {
            get
            {
                return sourceDocuments;
            }
        }
        /// <summary>
        /// Filled once, after all parallel work ends, in bucket order rather than file order.
        /// </summary>
        private List<SourceDocument> sourceDocuments = new List<SourceDocument>();

        /// <summary>
        /// Liczba plików, które zostały już przetworzone
        /// </summary>
        private int finished = 0;

        /// <summary>
        /// Ilość plików
        /// </summary>
        private int total = 0;

        /// <summary>
        /// The files are only stored here. All processing starts in the Shown handler.
        /// </summary>
        public PrepareSingleDocFilesForm(string[] fileNames)
        {
            this.fileNames = fileNames;
            InitializeComponent();
        }

        /// <summary>
        /// This is async void, so the UI thread stays responsive during the await, and the code
        /// after the await resumes on the UI thread.
        /// </summary>
        private async void PrepareSingleDocFilesForm_Shown(object sender, EventArgs e)
        {
            try
            {
                progressBar1.Maximum = fileNames.Length;
                total = fileNames.Length;
                Application.DoEvents();
                
                string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), "cache");
                string pdftopngFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), "pdftopng.exe");
                // Checks for the converter only once: the loop stops at the first PDF, whether or
                // not the tool exists.
                foreach (string fn in fileNames)
                {
                    if (fn.ToLower().EndsWith(".pdf"))
                    {
                        if(! System.IO.File.Exists(pdftopngFileName))
                        {
                            MessageBox.Show("Do obsługi plików w formacie PDF wymagane jest narzędzie \"pdftopng.exe\"!", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        }
                        break;
                    }
                }

                // Setting DialogResult to Cancel above closes a modal dialog, so nothing further
                // runs when the tool is missing.
                if (this.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                    return;
                
                timer1.Enabled = true;

                // A concurrent bag, because converter output is added from several parallel
                // workers at once.
                ConcurrentBag<string> errors = new ConcurrentBag<string>();

                await Task.Run(() =>
                {
                    int processorCount = Environment.ProcessorCount;
                    List<List<string>> buckets = new List<List<string>>();
                    for (int i = 0; i < processorCount; i++)
                        buckets.Add(new List<string>());

                    // Deals files round-robin. With 2 processors and files a, b, c, bucket 0 gets
                    // [a, c] and bucket 1 gets [b], so the documents end up in the order a, c, b.
                    int index = 0;
                    foreach (string fileName in fileNames)
                    {
                        var bucket = buckets[index++];
                        bucket.Add(fileName);
                        if (index == processorCount) index = 0;
                    }

                    // Each parallel iteration writes only its own slot, so no lock is needed on
                    // the results.
                    var results = new List<SourceDocument>[processorCount];
                    Parallel.For(0, processorCount, (i, loopState) =>
                    {
                        List<SourceDocument> documents = new List<SourceDocument>();
                        foreach (string fileName in buckets[i])
                        {
                            SourceDocument srcDoc = new SourceDocument();
                            string extension = System.IO.Path.GetExtension(fileName);
                            string guid = Guid.NewGuid().ToString();
                            srcDoc.Id = guid;
                            srcDoc.OriginalFileName = System.IO.Path.GetFileName(fileName);

                            // The GUID name keeps copies from colliding. File.Copy throws if the
                            // target already exists.
                            var newFileName = System.IO.Path.Combine(path, guid + System.IO.Path.GetExtension(fileName));
                            System.IO.File.Copy(fileName, newFileName);

                            // Only queue files named queue_ocr_ that sit directly in the cache's
                            // ocr-queue folder are deleted after copying. Other source files are
                            // left in place.
                            if (System.IO.Path.Combine(path, "ocr-queue") == System.IO.Path.GetDirectoryName(fileName) && System.IO.Path.GetFileName(fileName).StartsWith("queue_ocr_"))
                            {
                                System.IO.File.Delete(fileName);
                            }

                            if (extension.ToLower() == ".pdf")
                            {

                                if (System.IO.File.Exists(pdftopngFileName))
                                {
                                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                                    process.StartInfo.FileName = pdftopngFileName;
                                    // Passes the DPI from settings, the copied PDF, and
                                    // "<cache>/<guid>" as the output root that the page files are
                                    // later matched against.
                                    process.StartInfo.Arguments = string.Format("-r {2} \"{0}\" \"{1}\"", newFileName, System.IO.Path.Combine(path, guid), Settings.Default.PdfToPngConfDpi);
                                    process.StartInfo.RedirectStandardOutput = true;
                                    process.StartInfo.CreateNoWindow = true;
                                    process.StartInfo.UseShellExecute = false;
                                    process.Start();
                                    process.WaitForExit();
                                    string output = process.StandardOutput.ReadToEnd();
                                    process.Dispose();

                                    // Pages are found by the "<guid>-*.png" pattern; their numbers
                                    // have digits of one width, so the ordinal name order is the page order.
                                    string[] files = Directory.GetFiles(path, guid + "-*.png");
                                    Array.Sort(files, StringComparer.Ordinal);
                                    if (files.Length == 0)
                                    {
                                        errors.Add(output);
                                        // Only this file is left out; the rest of the bucket goes on.
                                        continue;
                                    }
                                    int pageIndex = 0;
                                    foreach (string pageFileName in files)
                                    {
                                        ImagePage page = new ImagePage();
                                        page.FileName = pageFileName;
                                        page.PageIndex = pageIndex++;
                                        page.PageType = ImagePageTypes.None;
                                        srcDoc.Pages.Add(page);
                                    }
                                }
                                else
                                {
                                    // Ends this whole bucket, not just this file. results[i] then
                                    // stays null, and the merge below skips it.
                                    return;
                                }
                            }
                            else if (extension.ToLower() == ".tiff" || extension.ToLower() == ".tif")
                            {
                                // Each frame returned by MultiPageTiff.Split becomes one page,
                                // numbered from 0.
                                List<string> frames = MultiPageTiff.Split(newFileName);
                                int pageIndex = 0;
                                foreach (string pageFileName in frames)
                                {
                                    ImagePage page = new ImagePage();
                                    page.FileName = pageFileName;
                                    page.PageIndex = pageIndex++;
                                    page.PageType = ImagePageTypes.None;
                                    srcDoc.Pages.Add(page);
                                }
                            }
                            else
                            {
                                ImagePage page = new ImagePage();
                                page.FileName = newFileName;
                                page.PageIndex = 0;
                                page.PageType = ImagePageTypes.None;
                                srcDoc.Pages.Add(page);
                            }
                            documents.Add(srcDoc);
                            // Counted only for files that yield a document, so failed PDFs leave
                            // finished below total.
                            Interlocked.Increment(ref finished);
                        }
                        results[i] = documents;
                    });

                    // Runs on the worker thread after Parallel.For has joined every bucket, so no
                    // bucket is still writing.
                    for (int i = 0; i < results.Length; i++)
                    {
                        if(results[i] != null)
                            sourceDocuments.AddRange(results[i]);
                    }

                });

                // Sets the final values once, because the timer may not have ticked since the last
                // increment.
                progressBar1.Value = finished;
                lbProgress.Text = string.Format("Przetworzono {0} z {1} plików.", finished, total);

                if (errors.Count > 0)
                {
                    StringBuilder errbd = new StringBuilder();
                    int cnt = 0;
                    foreach (string err in errors)
                    {
                        // Shows at most the first 10 messages, though every error is counted.
                        if (cnt < 10)
                            errbd.AppendLine(err);
                        cnt++;
                    }
                    MessageBox.Show("Wystąpił błąd podczas próby konwersji pliku PDF do PNG!\r\n" + errbd.ToString(), "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Application.DoEvents();
                // Blocks the UI thread for 200 ms after the final update and before DialogResult
                // closes the form.
                System.Threading.Thread.Sleep(200);
            }
            catch (Exception ex)
            {
                // This catch also receives exceptions from the parallel work, such as a failed
                // copy, which Parallel.For rethrows as an AggregateException.
                MessageBox.Show(ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Reads finished without a lock while workers increment it; the value shown may lag by a
        /// step.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            progressBar1.Value = finished;
            lbProgress.Text = string.Format("Przetworzono {0} z {1} plików.", finished, total);
        }

    }
}
