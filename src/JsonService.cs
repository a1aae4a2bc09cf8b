/*
 * Sends HTTP requests with Basic authentication and converts between JSON text and data contract
 * objects. The constructor normalizes the base URL, builds the credentials and sets process-wide
 * certificate and protocol settings. Call then appends a relative path to that URL, optionally
 * posts a UTF-8 body and returns the response text. IsJsonString, Deserialise and Serialize work
 * on strings or bytes alone and share no state with Call.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;

namespace OcrDocs
{
    public class JsonService
    {
        private string credentials;
        private string serviceUrl;
        private string appVersion;

        public JsonService(string serviceUrl, string login, string password, bool useTls13)
        {
            this.serviceUrl = serviceUrl;
            // The trailing slash lets Call append urlArgs directly, so "base" plus "docs" gives
            // "base/docs".
            if (!this.serviceUrl.EndsWith("/"))
            {
                this.serviceUrl = serviceUrl + "/";
            }
            credentials = string.Format("{0}:{1}", login, password);

            // ServicePointManager settings are static, so they apply to every request in the
            // process and the last constructed instance wins.
            ServicePointManager.ServerCertificateValidationCallback = 
                new RemoteCertificateValidationCallback(RemoteServerCertificateValidationCallback);

            if (useTls13)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            }

            // Sent with every request in the OcrDocsVersion header.
            Assembly asm = Assembly.GetExecutingAssembly();
            appVersion = asm.GetName().Version.ToString();
        }

        private bool RemoteServerCertificateValidationCallback(object sender, X509Certificate certificate,
        X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when the platform reported no name, chain or availability
            // error.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public string Call(string urlArgs, string postData, bool isPostMethod)
        {
            // Trailing slashes on urlArgs are trimmed, so "docs/5/" requests base plus "docs/5".
            WebRequest request = WebRequest.Create(serviceUrl + urlArgs.TrimEnd(new char[] { '/' }));
            request.Method = isPostMethod ? "POST" : "GET";
            if (isPostMethod)
            {
                request.ContentType = "application/json";
            }
            // The header value is "Basic " plus the Base64 of the UTF-8 bytes of login:password,
            // rebuilt on each call.
            string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            request.Headers.Add(HttpRequestHeader.Authorization, "Basic " + encoded);
            request.Headers.Add("OcrDocsVersion", appVersion);
            
            if (isPostMethod)
            {
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                // ContentLength is the UTF-8 byte count, larger than the character count for
                // non-ASCII text.
                request.ContentLength = byteArray.Length;
                Stream dataStream = request.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();
            }

            // GetResponse throws WebException for error statuses; other non-200 codes such as 204
            // become an Exception carrying the status description.
            WebResponse response = request.GetResponse();
            if (((HttpWebResponse)response).StatusCode != HttpStatusCode.OK)
            {
                string statusDescription = ((HttpWebResponse)response).StatusDescription;
                response.Close();
                throw new Exception(statusDescription);
            }
            string responseFromServer = null;
            using (Stream dataStream = response.GetResponseStream())
            {
                StreamReader reader = new StreamReader(dataStream);
                responseFromServer = reader.ReadToEnd();
            }

            response.Close();
            return responseFromServer;
        }

        public bool IsJsonString(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return false;
            }
            json = json.Trim();
            // Only the outer brackets are checked, so "{not json}" counts as JSON while a bare
            // string or number does not.
            if ((json.StartsWith("{") && json.EndsWith("}")) || //For object
                (json.StartsWith("[") && json.EndsWith("]"))) //For array
            {
                return true;
            }

            return false;
        }

        public T Deserialise<T>(string json)
        {
            try
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                // The serializer detects the UTF-16 bytes on its own; any failure is rethrown as a
                // plain Exception with the raw text appended.
                using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(json)))
                {
                    T o = (T)ser.ReadObject(ms);
                    return o;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\r\nUnsupported data format: " + json);
            }
        }

        public T Deserialise<T>(byte[] json)
        {
            try
            {
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                using (MemoryStream ms = new MemoryStream(json))
                {
                    T o = (T)ser.ReadObject(ms);
                    return o;
                }
            }
            catch (Exception e)
            {
                // Error text decodes the bytes with the system default code page, which may differ
                // from their actual encoding.
                throw new Exception(e.Message + "\r\nUnsupported data format: " + Encoding.Default.GetString(json));
            }
        }

        public string Serialize<T>(T o)
        {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            // WriteObject emits UTF-8, so the same encoding turns the bytes back into text.
            ser.WriteObject(ms, o);
            byte[] json = ms.ToArray();
            return Encoding.UTF8.GetString(json, 0, json.Length);
        }

    }
}
