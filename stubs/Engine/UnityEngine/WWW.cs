// Stand-in for Unity's WWW and WWWForm (engine host, not rebuilt): real HTTP through HttpClient in the background, finished over frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };
        // How long one isDone check may block the frame waiting for the answer (the game times requests in game time).
        public static int PollWaitMilliseconds = 50;

        readonly Task<Result> task;
        readonly int startFrame;
        readonly bool asAssetBundle;
        Result result;
        AssetBundle bundle;

        class Result
        {
            public byte[] bytes = new byte[0];
            public string error;
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        public string url { get; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, false) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers, bool assetBundle)
        {
            this.url = url;
            asAssetBundle = assetBundle;
            startFrame = Time.frameCount;
            HttpRequestMessage request;
            try { request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url); }
            catch (Exception e) { task = Task.FromResult(new Result { error = e.Message }); return; }
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
                    else request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            task = Send(request);
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so each call starts a fresh download.
        /// Unity uses the version to reuse a bundle it has already cached.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, null, true); }

        internal static int s_inFlight;   // requests the server has not answered yet (the host's idle check)

        static async Task<Result> Send(HttpRequestMessage request)
        {
            var r = new Result();
            System.Threading.Interlocked.Increment(ref s_inFlight);
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    r.bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    r.headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if ((int)response.StatusCode >= 400) r.error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                r.error = e is TaskCanceledException ? "Request timeout" : (e.InnerException ?? e).Message;
            }
            finally { request.Dispose(); System.Threading.Interlocked.Decrement(ref s_inFlight); }
            return r;
        }

        public bool isDone
        {
            get
            {
                if (result != null) return true;
                if (Time.frameCount == startFrame) return false;
                if (!task.IsCompleted) task.Wait(PollWaitMilliseconds);
                if (!task.IsCompleted) return false;
                result = task.Result;
                return true;
            }
        }
        public override bool keepWaiting => !isDone;
        /// <summary>
        /// Both progress values jump from 0 to 1 when the request finishes. Unity reports fractions
        /// while the transfer is under way.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public int bytesDownloaded => isDone ? result.bytes.Length : 0;
        public string error => isDone ? result.error : null;
        public byte[] bytes => isDone ? result.bytes : new byte[0];
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders => isDone ? result.headers : new Dictionary<string, string>();
        /// <summary>
        /// Gives a new AssetBundle with only its name set, taken from the URL's file name without
        /// the query, and keeps it per request. The response bytes are never loaded into it,
        /// whereas Unity builds the bundle from them.
        /// </summary>
        public AssetBundle assetBundle => isDone && result.error == null ? bundle ??= new AssetBundle { name = Path.GetFileName(url.Split('?')[0]) } : null;
        /// <summary>
        /// Each read gives a new blank Texture2D and ignores the response bytes, unlike Unity,
        /// which decodes the downloaded image. GetAudioClip likewise gives a blank clip.
        /// </summary>
        public Texture2D texture => new Texture2D();
        public Texture2D textureNonReadable => new Texture2D();
        public AudioClip GetAudioClip() { return new AudioClip(); }
        /// <summary>
        /// Dispose does nothing here, so a running request still completes. In Unity, Dispose
        /// aborts the download.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----CationFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool multipart;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!multipart)
                {
                    var parts = new List<string>();
                    foreach (var f in fields) parts.Add(Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)));
                    var b = Encoding.UTF8.GetBytes(string.Join("&", parts));
                    return b;
                }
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
