// Stands in for the accounting service that the program registers documents with: answers its
// JSON/HTTP calls from a data folder (service.json, queue/<DocumentID>.pdf, registered/*.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace OcrDocs.AccountingService
{
    public class AccountingServer
    {
        private readonly string dataDir;
        private readonly HttpListener listener = new HttpListener();
        private ServiceData data;
        private Thread thread;

        public AccountingServer(string dataDir, int port)
        {
            this.dataDir = dataDir;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        private string DataFile { get { return Path.Combine(dataDir, "service.json"); } }
        private string RegisteredDir { get { return Path.Combine(dataDir, "registered"); } }

        public void Start()
        {
            data = ServiceData.Read<ServiceData>(File.ReadAllBytes(DataFile));
            listener.Start();
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join();
        }

        private void Run()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception ex) { Text(ctx, 500, "Błąd usługi: " + ex.Message); }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var q = ctx.Request.QueryString;
            User user = Authenticate(ctx.Request.Headers["Authorization"]);
            if (user == null)
            {
                ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"eKsiegowy\"");
                Text(ctx, 401, "Nieprawidłowy login lub hasło.");
                return;
            }
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            int company;
            int.TryParse(q["CompanyNumber"], out company);
            if (path == "companies")
                Json(ctx, data.Companies.FindAll(c => user.Companies.Contains(c.number)));
            else if (path == "queue-get-file")
                GetFile(ctx, user, q["DocumentID"]);
            else if (path == "upload" && ctx.Request.HttpMethod == "POST")
            {
                MemoryStream body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                Upload(ctx, user, body.ToArray());
            }
            else if (path != "queue" && path != "vehicles" && path != "check-doc-exist")
                Text(ctx, 404, "Nieznana metoda: " + path);
            else if (!user.Companies.Contains(company))
                Text(ctx, 403, "Brak uprawnień do firmy " + q["CompanyNumber"] + ".");
            else if (path == "queue")
                Json(ctx, Items(data.Queue, company));
            else if (path == "vehicles")
                Json(ctx, Items(data.Vehicles, company));
            else
                Json(ctx, new CheckDocExistResult { Exists = Registered().Exists(d => d.CompanyNumber == company
                    && d.DocumentType == q["DocumentType"] && d.InvoiceNo == q["InvoiceNo"]
                    && Digits(d.Taxid) == Digits(q["Taxid"]) && d.IssueDate == q["IssueDate"]) });
        }

        private User Authenticate(string header)
        {
            if (header == null || !header.StartsWith("Basic ")) return null;
            string[] lp;
            try { lp = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(new[] { ':' }, 2); }
            catch (FormatException) { return null; }
            return lp.Length == 2 ? data.Users.Find(u => u.Login == lp[0] && u.Password == lp[1]) : null;
        }

        private void GetFile(HttpListenerContext ctx, User user, string documentId)
        {
            int id;
            int.TryParse(documentId, out id);
            var group = data.Queue.Find(g => g.Items != null && g.Items.Exists(i => i.DocumentID == id));
            string[] files = group == null ? new string[0] : Directory.GetFiles(Path.Combine(dataDir, "queue"), id + ".*");
            if (files.Length == 0)
                Text(ctx, 404, "Nie znaleziono dokumentu o identyfikatorze " + documentId + ".");
            else if (!user.Companies.Contains(group.CompanyNumber))
                Text(ctx, 403, "Brak uprawnień do firmy " + group.CompanyNumber + ".");
            else
            {
                byte[] bytes = File.ReadAllBytes(files[0]);
                ctx.Response.AddHeader("FileSize", bytes.Length.ToString());
                Send(ctx, 200, "application/octet-stream", bytes);
            }
        }

        private void Upload(HttpListenerContext ctx, User user, byte[] body)
        {
            UploadDoc doc = ServiceData.Read<UploadDoc>(body);
            if (!user.Companies.Contains(doc.CompanyNumber))
            {
                Text(ctx, 403, "Brak uprawnień do firmy " + doc.CompanyNumber + ".");
                return;
            }
            List<QueueItem> queue = Items(data.Queue, doc.CompanyNumber);
            if (doc.SkipDocument)
            {
                RemoveFromQueue(queue, doc.DocumentId);
                Json(ctx, new UploadResult { status = "OK", message = "Dokument usunięto z kolejki." });
                return;
            }
            string error = string.IsNullOrWhiteSpace(doc.InvoiceNo) ? "Brak numeru faktury."
                : doc.DocumentType != "sale" && doc.DocumentType != "purchase" ? "Brak lub nieprawidłowy typ dokumentu." : null;
            if (error != null)
            {
                Json(ctx, new UploadResult { status = "ERROR", message = error });
                return;
            }
            Directory.CreateDirectory(RegisteredDir);
            int n = Directory.GetFiles(RegisteredDir, "*.json").Length + 1;
            while (File.Exists(Path.Combine(RegisteredDir, n + ".json"))) n++;
            File.WriteAllBytes(Path.Combine(RegisteredDir, n + ".json"), body);
            RemoveFromQueue(queue, doc.DocumentId);
            Json(ctx, new UploadResult { status = "OK", message = "Dokument " + doc.InvoiceNo + " został zarejestrowany." });
        }

        private void RemoveFromQueue(List<QueueItem> queue, int documentId)
        {
            if (queue.RemoveAll(i => i.DocumentID == documentId) > 0)
                File.WriteAllBytes(DataFile, ServiceData.Write(data, true));
        }

        private List<UploadDoc> Registered()
        {
            List<UploadDoc> result = new List<UploadDoc>();
            if (Directory.Exists(RegisteredDir))
                foreach (string file in Directory.GetFiles(RegisteredDir, "*.json"))
                    result.Add(ServiceData.Read<UploadDoc>(File.ReadAllBytes(file)));
            return result;
        }

        private static List<T> Items<T>(List<CompanyItems<T>> groups, int company)
        {
            var group = groups.Find(g => g.CompanyNumber == company);
            return group != null && group.Items != null ? group.Items : new List<T>();
        }

        private static string Digits(string taxid)
        {
            return (taxid ?? "").Replace("-", "").Replace(" ", "");
        }

        private static void Json<T>(HttpListenerContext ctx, T o)
        {
            Send(ctx, 200, "application/json; charset=utf-8", ServiceData.Write(o, false));
        }

        private static void Text(HttpListenerContext ctx, int status, string text)
        {
            Send(ctx, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        private static void Send(HttpListenerContext ctx, int status, string contentType, byte[] bytes)
        {
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = contentType;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { ctx.Response.Abort(); }
        }
    }
}
