/*
 * Turns multi-page PDF and TIFF files into SourceDocuments through PrepareSingleDocFilesForm. Four
 * one-line TIFF pages are drawn in a new temp folder. tiffcp joins the first two into one TIFF,
 * and tesseract turns the list of all four into a PDF. The test then checks that each file becomes
 * one document, and that its pages, read again with OcrDocument, carry the words in their original
 * order. A second run puts an unreadable PDF before one TIFF copy per processor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OcrDocs.Tests
{
    public class MultiPageInputTests
    {
        static string Page(string dir, string name, string text)
        {
            string file = Path.Combine(dir, name + ".tif");
            // The text sits at (60, 150) on a 1200×400 white page, large enough for OCR to read
            // back.
            using (Bitmap bmp = new Bitmap(1200, 400))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font("DejaVu Sans", 28))
            {
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Black, 60, 150);
                // Saved as TIFF so that tiffcp can join the pages and tesseract can read them from
                // the list file.
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Tiff);
            }
            return file;
        }

        static void Run(string tool, string args)
        {
            // Waits for the tool to exit so that its output file exists before the next step uses
            // it.
            Process.Start(new ProcessStartInfo(tool, args) { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void PdfAndTiffFilesBecomeDocumentsOfRecognisedPagesInPageOrder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "multipage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string[] words = { "pierwsza", "druga", "trzecia", "czwarta" };
            // Page i carries words[i], which lets the loop below compare page index i with
            // words[i] for both files.
            string[] pages = words.Select((w, i) => Page(dir, "p" + i, "Strona " + w)).ToArray();
            string tiff = Path.Combine(dir, "scan.tif");
            // Only pages 0 and 1 go into the TIFF, which is why it is expected to give two pages.
            Run("tiffcp", $"\"{pages[0]}\" \"{pages[1]}\" \"{tiff}\"");
            File.WriteAllLines(Path.Combine(dir, "pages.txt"), pages);
            // Tesseract reads each image named in pages.txt as one page and writes scan.pdf from
            // the output base "scan".
            Run("tesseract", $"\"{Path.Combine(dir, "pages.txt")}\" \"{Path.Combine(dir, "scan")}\" pdf");
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cache"));

            var form = new PrepareSingleDocFilesForm(new[] { Path.Combine(dir, "scan.pdf"), tiff });
            Assert.Equal(DialogResult.OK, form.ShowDialog());

            Assert.Equal(2, form.SourceDocuments.Count);
            SourceDocument pdf = form.SourceDocuments.Single(d => d.OriginalFileName == "scan.pdf");
            // PDF page images are named from the document id and a 1-based page number, in page
            // order.
            Assert.Equal(new[] { "-1.png", "-2.png", "-3.png", "-4.png" }.Select(n => pdf.Id + n), pdf.Pages.Select(p => Path.GetFileName(p.FileName)));
            foreach (SourceDocument doc in form.SourceDocuments)
            {
                // Reference comparison picks the PDF document, which has four pages; the TIFF has
                // two.
                Assert.Equal(doc == pdf ? 4 : 2, doc.Pages.Count);
                for (int i = 0; i < doc.Pages.Count; i++)
                {
                    OcrDocument ocr = new OcrDocument();
                    ocr.Load(doc.Pages[i].FileName);
                    Assert.Contains(words[i], ocr.GetAllStrings().Select(s => s.Content));
                }
            }

            // A PDF that gives no pages is reported and left out; the files dealt to its worker after
            // it still become documents.
            string broken = Path.Combine(dir, "uszkodzony.pdf");
            File.WriteAllText(broken, "to nie jest PDF");
            List<string> messages = new List<string>();
            form = new PrepareSingleDocFilesForm(new[] { broken }.Concat(Enumerable.Repeat(tiff, Environment.ProcessorCount)).ToArray());
            using (TestSupport.AnswerMessageBoxes(DialogResult.OK, messages))
                Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Single(messages);
            Assert.Equal(Environment.ProcessorCount, form.SourceDocuments.Count);
        }
    }
}
