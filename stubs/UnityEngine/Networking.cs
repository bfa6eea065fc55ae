// Stand-in for UnityEngine.Networking: real requests through .NET (file:// and http). With the environment
// setting PLAYER_WEB_ROOT (for example http://127.0.0.1:8080) set, https://host/path goes to
// <PLAYER_WEB_ROOT>/host/path on this machine (System.Net's WebRequest.Create too); unset, requests go where the
// code says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        readonly MemoryStream buffer = new MemoryStream();
        public bool isDone { get; internal set; }
        public string error { get; internal set; }
        public virtual byte[] data => GetData();
        public virtual string text => Encoding.UTF8.GetString(GetData() ?? new byte[0]);
        protected virtual byte[] GetData() => buffer.ToArray();
        protected virtual bool ReceiveData(byte[] data, int dataLength) { buffer.Write(data, 0, dataLength); return true; }
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) => ReceiveContentLength((int)contentLength);
        protected virtual void CompleteContent() { }
        /// <summary>
        /// In this stub progress stays 0 until the handler completes and then jumps to 1. Unity
        /// reports the fraction of the body received as bytes arrive.
        /// </summary>
        protected virtual float GetProgress() => isDone ? 1f : 0f;
        public virtual void Dispose() { }
        internal bool Receive(byte[] d, int n) => ReceiveData(d, n);
        internal void Length(ulong n) => ReceiveContentLengthHeader(n);
        internal void Complete() { CompleteContent(); isDone = true; }
        internal float Progress => GetProgress();
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public abstract class DownloadHandlerScript : DownloadHandler
    {
        protected DownloadHandlerScript() { }
        protected DownloadHandlerScript(byte[] preallocatedBuffer) { }
        protected override byte[] GetData() => null;
    }
    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        /// <summary>
        /// Setting this has no effect here, so an aborted download keeps its file. Unity deletes
        /// the file on abort when this is true.
        /// </summary>
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) { this.path = path; File.WriteAllBytes(path, new byte[0]); }
        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            using (var f = new FileStream(path, FileMode.Append)) f.Write(data, 0, dataLength);
            return true;
        }
    }

    /// <summary>The downloaded sound decoded into a clip (AudioDecoder: wav, ogg, mp3, told apart by their bytes, as
    /// FMOD tells them apart); null, with the decoder's error logged, for bytes that are no sound.</summary>
    public class DownloadHandlerAudioClip : DownloadHandler
    {
        AudioClip clip;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
        /// <summary>
        /// streamAudio and compressed are stored but never read here; in Unity they make the clip
        /// stream or stay compressed in memory.
        /// </summary>
        public bool streamAudio { get; set; }
        public bool compressed { get; set; }
        public AudioClip audioClip => clip ?? (clip = AudioDecoder.Decode(GetData()));
        public static AudioClip GetContent(UnityWebRequest www) => ((DownloadHandlerAudioClip)www.downloadHandler).audioClip;
    }
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable argument is ignored here; in Unity, false gives a texture whose pixels
        /// scripts cannot read back.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(GetData()); } return tex; } }
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbHEAD = "HEAD";

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        volatile bool done;
        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.AbsoluteUri; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => done;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public float downloadProgress => downloadHandler?.Progress ?? (done ? 1f : 0f);
        public float uploadProgress => done ? 1f : 0f;
        public ulong downloadedBytes { get; private set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data) { contentType = form.contentType });
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) { contentType = contentType });
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString((s ?? "").Replace("+", " "));

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetRequestHeader(string name) => headers.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;
        public void Abort() { if (!done) Finish(Result.ConnectionError, "Request aborted"); }

        /// <summary>
        /// Each call here starts another transfer thread, while Unity throws
        /// InvalidOperationException when a request is sent a second time.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.doneCheck = () => done;
            var target = MapUrl(url);
            new Thread(() => Run(target)) { IsBackground = true, Name = "UnityWebRequest" }.Start();
            return op;
        }

        /// <summary>The URL the request really goes to (PLAYER_WEB_ROOT maps remote hosts onto this machine).</summary>
        public static string MapUrl(string u)
        {
            var root = Environment.GetEnvironmentVariable("PLAYER_WEB_ROOT");
            if (string.IsNullOrEmpty(root) || u == null) return u;
            foreach (var scheme in new[] { "https://", "http://" })
                if (u.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) && !u.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    return root.TrimEnd('/') + "/" + u.Substring(scheme.Length);
            return u;
        }

        /// <summary>System.Net's WebRequest.Create (the code's own downloads) goes through the same mapping: from the
        /// first scene load on, an http(s):// request is created for the mapped URL.</summary>
        internal sealed class MappedRequests : IWebRequestCreate
        {
            static bool registered;
            internal static void Register()
            {
                if (registered) return;
                registered = true;
                WebRequest.RegisterPrefix("https://", new MappedRequests());
                WebRequest.RegisterPrefix("http://", new MappedRequests());
            }
            // CreateDefault looks at the scheme only, so the mapped request is created by .NET's own creator.
            public WebRequest Create(Uri uri) => WebRequest.CreateDefault(new Uri(MapUrl(uri.AbsoluteUri)));
        }

        void Run(string target)
        {
            try
            {
                if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !target.Contains("://"))
                {
                    var path = target.Contains("://") ? Uri.UnescapeDataString(new Uri(target).LocalPath) : target;
                    if (!File.Exists(path)) { Finish(Result.ConnectionError, "Cannot connect to destination host"); return; }
                    var bytes = File.ReadAllBytes(path);
                    Deliver(bytes.Length, new MemoryStream(bytes));
                    responseCode = 0;
                    Finish(Result.Success, null);
                    return;
                }
                var req = (HttpWebRequest)WebRequest.Create(target);
                req.Method = method;
                if (timeout > 0) req.Timeout = timeout * 1000;
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                    else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
                    else req.Headers[h.Key] = h.Value;
                }
                if (uploadHandler?.data != null)
                {
                    if (req.ContentType == null) req.ContentType = uploadHandler.contentType ?? "application/octet-stream";
                    using (var s = req.GetRequestStream()) s.Write(uploadHandler.data, 0, uploadHandler.data.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse r) { resp = r; }
                using (resp)
                {
                    responseCode = (int)resp.StatusCode;
                    var rh = new Dictionary<string, string>();
                    foreach (string k in resp.Headers.Keys) rh[k] = resp.Headers[k];
                    responseHeaders = rh;
                    using (var s = resp.GetResponseStream()) Deliver(resp.ContentLength, s);
                    if (responseCode >= 400) Finish(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + resp.StatusDescription);
                    else Finish(Result.Success, null);
                }
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e is WebException ? "Cannot connect to destination host" : e.Message);
            }
        }

        void Deliver(long length, Stream s)
        {
            if (length > 0) downloadHandler?.Length((ulong)length);
            var buf = new byte[64 * 1024];
            int n;
            while ((n = s.Read(buf, 0, buf.Length)) > 0)
            {
                downloadedBytes += (ulong)n;
                if (downloadHandler != null)
                {
                    var chunk = new byte[n];
                    Array.Copy(buf, chunk, n);
                    if (!downloadHandler.Receive(chunk, n)) break;
                }
            }
        }

        void Finish(Result r, string err)
        {
            result = r; error = err;
            try { downloadHandler?.Complete(); } catch (Exception e) { Debug.LogException(e); }
            done = true;
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }
}

namespace UnityEngine
{
    /// <summary>The old web request: a GET that a coroutine waits on.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly Networking.UnityWebRequest request;
        public WWW(string url) { request = Networking.UnityWebRequest.Get(url); request.SendWebRequest(); }
        public bool isDone => request.isDone;
        public override bool keepWaiting => !request.isDone;
        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(request.downloadHandler.data);
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", contentType } };
        /// <summary>
        /// Always multipart here. Unity sends application/x-www-form-urlencoded when the form has
        /// no binary data, and switches to multipart only after AddBinaryData is used.
        /// </summary>
        internal string contentType => "multipart/form-data; boundary=" + boundary;
        public void AddField(string fieldName, string value) => fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
            fields.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
        public byte[] data
        {
            get
            {
                var ms = new System.IO.MemoryStream();
                void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
                    if (f.fileName != null) W("; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime);
                    W("\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                W("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
