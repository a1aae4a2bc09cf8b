using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using OcrDocs.AccountingService;
using OcrDocs.Properties;

namespace OcrDocs.Tests
{
    /// <summary>
    /// Generated invoice pages and the accounting-service stand-in on a copy of its example data.
    /// </summary>
    static class TestSupport
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// A form's private field, e.g. a control.
        /// </summary>
        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Runs a form's private method, e.g. an event handler.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        public static readonly string[] PolishInvoice = {
            "Faktura VAT nr FV/12/2026", "Data wystawienia: 2026-12-01", "Data sprzedaży: 2026-11-30", "Termin płatności: 2026-12-15",
            "Sprzedawca: Gamma Handel Sp. z o.o.|Nabywca: Biuro Rachunkowe Alfa Sp. z o.o.", "NIP: 123-456-32-18|NIP: 526-025-02-74",
            "Forma płatności: przelew", "Nr konta: 61 1090 1014 0000 0712 1981 2874", "Waluta: PLN",
            "Stawka VAT   Netto   VAT   Brutto", "23%   1 000,00   230,00   1 230,00", "Razem do zapłaty: 1 230,00 PLN" };

        /// <summary>
        /// Draws the lines (columns split by '|') on a white page and returns the PNG file.
        /// </summary>
        public static string DrawInvoice(string[] lines)
        {
            string file = Path.Combine(Path.GetTempPath(), "invoice-" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bmp = new Bitmap(1600, 1200))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font("DejaVu Sans", 20))
            {
                g.Clear(Color.White);
                for (int i = 0; i < lines.Length; i++)
                {
                    string[] cols = lines[i].Split('|');
                    for (int c = 0; c < cols.Length; c++)
                        g.DrawString(cols[c], font, Brushes.Black, 80 + c * 720, 60 + i * 50);
                }
                bmp.Save(file);
            }
            return file;
        }

        /// <summary>
        /// Copies the stand-in's example data folder into a new temporary folder.
        /// </summary>
        public static string CopyServiceData()
        {
            string src = Dir;
            while (!Directory.Exists(Path.Combine(src, "stubs", "AccountingService", "data")))
                src = Path.GetDirectoryName(src.TrimEnd('/'));
            src = Path.Combine(src, "stubs", "AccountingService", "data");
            string data = Path.Combine(Path.GetTempPath(), "service-" + Guid.NewGuid().ToString("N"));
            foreach (string dir in Directory.GetDirectories(src, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(src, data));
            Directory.CreateDirectory(data);
            foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(src, data));
            return data;
        }

        /// <summary>
        /// Starts the stand-in on a free local port and points the program's settings at it.
        /// </summary>
        public static AccountingServer StartService(string data)
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            AccountingServer server = new AccountingServer(data, port);
            server.Start();
            Settings.Default.UploadServiceUrl = "http://127.0.0.1:" + port + "/";
            return server;
        }

        /// <summary>
        /// Until disposed, answers each message box the program shows and adds its text to texts.
        /// </summary>
        public static Timer AnswerMessageBoxes(DialogResult answer, List<string> texts)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.GetType().Name == "MessageBoxForm" && f.DialogResult == DialogResult.None)
                    {
                        texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.DialogResult = answer;
                        return;
                    }
            };
            timer.Start();
            return timer;
        }
    }
}
