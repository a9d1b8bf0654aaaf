// Stand-in for the Unity engine: the legacy WWW and WWWForm over one HttpClient (file:// URLs read from disk).
// The request runs on the thread pool between EngineHost.Loop.BeginWork() and EndWork().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> parts = new List<(string, byte[], string, string)>();
        bool multipart;
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            parts.Add((fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                if (!multipart)
                {
                    for (var i = 0; i < parts.Count; i++)
                        W((i > 0 ? "&" : "") + Uri.EscapeDataString(parts[i].name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(parts[i].data)));
                    return ms.ToArray();
                }
                foreach (var p in parts)
                {
                    W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"");
                    if (p.file != null) W("; filename=\"" + p.file + "\"\r\nContent-Type: " + p.mime + "\r\n\r\n");
                    else W("\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    ms.Write(p.data, 0, p.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseCookies = false, AllowAutoRedirect = true });

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        volatile float prog;
        int downloaded;
        byte[] body = new byte[0];
        string err;
        Dictionary<string, string> headersIn = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        AssetBundle bundle;

        public string url { get; private set; }

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        /// <summary>postData null = GET, otherwise POST (an empty array posts an empty body).</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            EngineHost.Loop.BeginWork();
            var hdrs = headers == null ? null : new Dictionary<string, string>(headers);
            Task.Run(() => Run(postData, hdrs));
        }

        async Task Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) ReadFile();
                else await Fetch(postData, headers);
            }
            catch (Exception e) { err = e.Message; }
            finally
            {
                prog = 1f;
                done = true;
                EngineHost.Loop.EndWork();
            }
        }

        void ReadFile()
        {
            var path = url.Substring("file://".Length);
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1); // file:///C:/...
            if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
            if (!File.Exists(path)) { err = "Couldn't open file " + path; return; }
            body = File.ReadAllBytes(path);
            downloaded = body.Length;
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (kv.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        if (req.Content == null) continue;
                        req.Content.Headers.Remove(kv.Key);
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                    else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            using (var resp = await Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
            {
                var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var code = (int)resp.StatusCode;
                var reason = string.IsNullOrEmpty(resp.ReasonPhrase) ? resp.StatusCode.ToString() : resp.ReasonPhrase;
                h["STATUS"] = "HTTP/" + resp.Version + " " + code + " " + reason;
                foreach (var kv in resp.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                foreach (var kv in resp.Content.Headers) h[kv.Key] = string.Join(", ", kv.Value);
                headersIn = h;
                var total = resp.Content.Headers.ContentLength ?? -1;
                var ms = new MemoryStream();
                using (var s = await resp.Content.ReadAsStreamAsync(cancel.Token))
                {
                    var buf = new byte[81920];
                    int n;
                    while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
                    {
                        ms.Write(buf, 0, n);
                        downloaded = (int)ms.Length;
                        if (total > 0) prog = Math.Min(0.99f, (float)ms.Length / total);
                    }
                }
                body = ms.ToArray();
                if (code >= 400) err = code + " " + reason;
            }
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : prog; } }
        public int bytesDownloaded { get { return downloaded; } }

        /// <summary>Null on success; "404 Not Found" for an HTTP error; the exception's message when no answer came.</summary>
        public string error { get { return done ? err : null; } }
        public Dictionary<string, string> responseHeaders { get { return done ? headersIn : new Dictionary<string, string>(); } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }

        /// <summary>A new readable Texture2D of the body each time (2x2 when the body is not an image).</summary>
        public Texture2D texture
        {
            get
            {
                // The texture starts at 2x2 and gets the body only after LoadImage, so a body that
                // is not an image leaves the plain 2x2 texture, unlike Unity, which gives a small
                // question-mark image in that case.
                var t = new Texture2D(2, 2);
                if (done) t.LoadImage(body);
                return t;
            }
        }

        /// <summary>The body as a stand-in bundle (loaded once); null when there is no body.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && err == null) bundle = AssetBundle.LoadFromMemory(body);
                return bundle;
            }
        }

        public void Dispose() { if (!done) cancel.Cancel(); }
    }
}
