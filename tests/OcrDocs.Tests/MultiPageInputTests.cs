using System;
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
            using (Bitmap bmp = new Bitmap(1200, 400))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font("DejaVu Sans", 28))
            {
                g.Clear(Color.White);
                g.DrawString(text, font, Brushes.Black, 60, 150);
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Tiff);
            }
            return file;
        }

        static void Run(string tool, string args)
        {
            Process.Start(new ProcessStartInfo(tool, args) { UseShellExecute = false }).WaitForExit();
        }

        [Fact]
        public void PdfAndTiffFilesBecomeDocumentsOfTwoRecognisedPages()
        {
            string dir = Path.Combine(Path.GetTempPath(), "multipage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string[] pages = { Page(dir, "p1", "Strona pierwsza"), Page(dir, "p2", "Strona druga") };
            string tiff = Path.Combine(dir, "scan.tif");
            Run("tiffcp", $"\"{pages[0]}\" \"{pages[1]}\" \"{tiff}\"");
            File.WriteAllLines(Path.Combine(dir, "pages.txt"), pages);
            Run("tesseract", $"\"{Path.Combine(dir, "pages.txt")}\" \"{Path.Combine(dir, "scan")}\" pdf");
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cache"));

            var form = new PrepareSingleDocFilesForm(new[] { Path.Combine(dir, "scan.pdf"), tiff });
            Assert.Equal(DialogResult.OK, form.ShowDialog());

            Assert.Equal(2, form.SourceDocuments.Count);
            foreach (SourceDocument doc in form.SourceDocuments)
            {
                Assert.Equal(2, doc.Pages.Count);
                var words = doc.Pages.SelectMany(p =>
                {
                    OcrDocument ocr = new OcrDocument();
                    ocr.Load(p.FileName);
                    return ocr.GetAllStrings().Select(s => s.Content);
                }).ToList();
                Assert.Contains("pierwsza", words);
                Assert.Contains("druga", words);
            }
        }
    }
}
