// Part of the engine stand-in: a plain replacement for Unity's runtime, without drawing.
// WWW, WWWForm and UnityWebRequest: each request goes to Engine.Web on the frame after it is made
// (never inside the call that made it) and is done from then on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    internal static class WebQueue
    {
        class Entry { public Engine.WebRequest req; public int dueFrame; public Action<Engine.WebResponse> done; }
        static readonly List<Entry> pending = new List<Entry>();

        public static void Reset() { pending.Clear(); }

        public static void Enqueue(Engine.WebRequest req, Action<Engine.WebResponse> done)
        {
            pending.Add(new Entry { req = req, dueFrame = Time.StampFrame + 1, done = done });
        }

        public static void RunDue()
        {
            var due = pending.FindAll(e => Time.frameIndex >= e.dueFrame);
            pending.RemoveAll(e => Time.frameIndex >= e.dueFrame);
            foreach (var e in due)
            {
                Engine.WebResponse resp;
                if (Engine.Web == null) resp = new Engine.WebResponse { Error = "Cannot resolve destination host", Status = 0 };
                else
                {
                    try { resp = Engine.Web(e.req) ?? new Engine.WebResponse { Error = "Cannot connect to destination host", Status = 0 }; }
                    catch (Exception ex) { Runtime.LogException(ex); resp = new Engine.WebResponse { Error = ex.Message, Status = 0 }; }
                }
                var entry = e;
                Runtime.Safe(() => entry.done(resp));
            }
        }

        public static byte[] Bytes(Engine.WebResponse r)
        {
            if (r == null) return new byte[0];
            return r.Bytes ?? (r.Text != null ? Encoding.UTF8.GetBytes(r.Text) : new byte[0]);
        }
        public static string Text(Engine.WebResponse r)
        {
            if (r == null) return "";
            if (r.Text != null) return r.Text;
            if (r.Bytes == null) return "";
            var s = Encoding.UTF8.GetString(r.Bytes);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }
        public static string Error(Engine.WebResponse r)
        {
            if (r.Error != null) return r.Error;
            if (r.Status >= 400) return r.Status + " " + Reason(r.Status);
            return null;
        }
        static string Reason(int status)
        {
            switch (status)
            {
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 500: return "Internal Server Error";
                case 502: return "Bad Gateway";
                case 503: return "Service Unavailable";
                default: return "Error";
            }
        }
        // The url's last path segment, without query: the name of a placeholder bundle.
        public static string LastSegment(string url)
        {
            var u = url ?? "";
            int q = u.IndexOfAny(new[] { '?', '#' });
            if (q >= 0) u = u.Substring(0, q);
            return u.Substring(u.LastIndexOf('/') + 1);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal class Binary { public string name, fileName, mimeType; public byte[] data; }
        internal readonly List<Binary> binaries = new List<Binary>();
        const string Boundary = "StandInFormBoundary7MA4YWxkTrZu0gW";

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        /// <summary>
        /// The encoding is ignored and the value is always written as UTF-8, whereas Unity encodes
        /// the value with the given encoding.
        /// </summary>
        public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            binaries.Add(new Binary { name = fieldName, data = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", binaries.Count > 0 ? "multipart/form-data; boundary=\"" + Boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (binaries.Count == 0)
                {
                    var sb = new StringBuilder();
                    foreach (var f in fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                var ms = new MemoryStream();
                Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in fields)
                    w("--" + Boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var b in binaries)
                {
                    w("--" + Boundary + "\r\nContent-Type: " + b.mimeType + "\r\nContent-disposition: form-data; name=\"" + b.name + "\"; filename=\"" + b.fileName + "\"\r\n\r\n");
                    ms.Write(b.data, 0, b.data.Length);
                    w("\r\n");
                }
                w("--" + Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        internal Engine.WebRequest ToRequest(string url)
        {
            var r = new Engine.WebRequest { Url = url, Method = "POST", Body = data };
            foreach (var f in fields) r.Fields[f.Key] = f.Value;
            foreach (var b in binaries) r.Binaries[b.name] = b.data;
            foreach (var h in headers) r.Headers[h.Key] = h.Value;
            return r;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string requestUrl;
        Engine.WebResponse response;
        bool done;
        AssetBundle bundle;

        public WWW(string url) { requestUrl = url; Send(new Engine.WebRequest { Url = url, Method = "GET" }); }
        public WWW(string url, WWWForm form)
        {
            requestUrl = url;
            Send(form != null ? form.ToRequest(url) : new Engine.WebRequest { Url = url, Method = "GET" });
        }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            var r = new Engine.WebRequest { Url = url, Method = postData != null ? "POST" : "GET", Body = postData };
            if (headers != null) foreach (var h in headers) r.Headers[h.Key] = h.Value;
            ReadForm(r);
            Send(r);
        }

        // A posted form body is read back into fields and files, as the receiving server would.
        static void ReadForm(Engine.WebRequest r)
        {
            string type;
            if (r.Body == null || !r.Headers.TryGetValue("Content-Type", out type)) return;
            if (type.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (var pair in Encoding.UTF8.GetString(r.Body).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    r.Fields[UnEscapeURL(kv[0])] = kv.Length > 1 ? UnEscapeURL(kv[1]) : "";
                }
                return;
            }
            int b = type.IndexOf("boundary=");
            if (b < 0) return;
            byte[] separator = Encoding.UTF8.GetBytes("--" + type.Substring(b + 9).Trim('"'));
            byte[] blank = Encoding.UTF8.GetBytes("\r\n\r\n");
            int pos = IndexOf(r.Body, separator, 0);
            while (pos >= 0)
            {
                int start = pos + separator.Length + 2;
                int next = IndexOf(r.Body, separator, start);
                int headEnd = next < 0 ? -1 : IndexOf(r.Body, blank, start);
                if (headEnd < 0 || headEnd > next) break;
                string head = Encoding.UTF8.GetString(r.Body, start, headEnd - start);
                var content = new byte[next - 2 - (headEnd + 4)];
                Array.Copy(r.Body, headEnd + 4, content, 0, content.Length);
                string name = System.Text.RegularExpressions.Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                if (head.Contains("filename=")) r.Binaries[name] = content;
                else r.Fields[name] = Encoding.UTF8.GetString(content);
                pos = next;
            }
        }

        static int IndexOf(byte[] data, byte[] part, int from)
        {
            for (int i = from; i <= data.Length - part.Length; i++)
            {
                int j = 0;
                while (j < part.Length && data[i + j] == part[j]) j++;
                if (j == part.Length) return i;
            }
            return -1;
        }
        void Send(Engine.WebRequest r) { WebQueue.Enqueue(r, resp => { response = resp; done = true; }); }

        // Asks Engine.Web for the url too; the bundle is a placeholder named after the url's last segment.
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        /// <summary>
        /// Version and crc are ignored here, so every call makes a new request with no cache and no
        /// checksum test; Unity reuses a cached bundle for the same version and fails a download
        /// whose crc does not match.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress here jumps from 0 to 1 when the response arrives, and the same holds for
        /// uploadProgress; Unity reports fractions as the transfer goes on.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public int bytesDownloaded { get { return done ? WebQueue.Bytes(response).Length : 0; } }
        public string url { get { return requestUrl; } }
        public string error { get { return done ? WebQueue.Error(response) : null; } }
        public string text { get { return done ? WebQueue.Text(response) : ""; } }
        public byte[] bytes { get { return done ? WebQueue.Bytes(response) : new byte[0]; } }
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var h = new Dictionary<string, string>();
                if (!done) return h;
                if (response.Headers != null) foreach (var kv in response.Headers) h[kv.Key] = kv.Value;
                if (!h.ContainsKey("STATUS") && response.Status > 0) h["STATUS"] = "HTTP/1.1 " + response.Status + (response.Status == 200 ? " OK" : "");
                return h;
            }
        }
        // A blank texture sized from the PNG header, else 8x8.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (done) t.LoadImage(bytes);
                return t;
            }
        }
        public Texture2D textureNonReadable { get { return texture; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null && done) tex.LoadImage(bytes); }
        public AssetBundle assetBundle
        {
            get
            {
                if (!done) return null;
                if (bundle == null) bundle = AssetBundle.Placeholder(WebQueue.LastSegment(requestUrl), bytes);
                return bundle;
            }
        }
        /// <summary>
        /// Empty here; Unity's Dispose also aborts a request that is still running and frees it.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*'()".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal Engine.WebResponse response;
        public byte[] data { get { return WebQueue.Bytes(response); } }
        public string text { get { return WebQueue.Text(response); } }
        public bool isDone { get { return response != null; } }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { payload = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        WWWForm form;
        Engine.WebResponse response;
        UnityWebRequestAsyncOperation op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>
        /// Stored but never read, so no request here times out; Unity aborts a request after this
        /// many seconds.
        /// </summary>
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get { return response != null; } }
        public string error { get { return response == null ? null : WebQueue.Error(response); } }
        public bool isNetworkError { get { return response != null && response.Error != null && response.Status <= 0; } }
        public bool isHttpError { get { return response != null && response.Status >= 400; } }
        public long responseCode { get { return response == null ? 0 : Math.Max(response.Status, 0); } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetResponseHeader(string name)
        {
            string v = null;
            if (response != null && response.Headers != null) response.Headers.TryGetValue(name, out v);
            return v;
        }
        public Dictionary<string, string> GetResponseHeaders() { return response == null || response.Headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(response.Headers); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation, whereas Unity throws an
            // InvalidOperationException when a request is sent twice.
            if (op != null) return op;
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.done = false;
            var r = form != null ? form.ToRequest(url) : new Engine.WebRequest { Url = url, Method = method };
            r.Method = method;
            // uploadHandler.contentType is not copied into the headers here; Unity uses it as the
            // Content-Type when none was set on the request.
            if (form == null && uploadHandler != null) r.Body = uploadHandler.data;
            foreach (var h in requestHeaders) r.Headers[h.Key] = h.Value;
            WebQueue.Enqueue(r, resp =>
            {
                response = resp;
                if (downloadHandler != null) downloadHandler.response = resp;
                op.Finish();
            });
            return op;
        }
        public AsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Does nothing here, so the response still arrives and finishes the operation; Unity stops
        /// the request and reports it as aborted.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), null) { form = formData ?? new WWWForm() };
        }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWW.EscapeURL(postData ?? ""))));
            r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var f = new WWWForm();
            if (formFields != null) foreach (var kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }
        public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
        public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }
    }
}
