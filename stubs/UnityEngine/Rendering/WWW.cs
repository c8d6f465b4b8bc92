// Stand-in for UnityEngine.WWW: file:// URLs and plain paths are read from disk; http(s) URLs on this machine (localhost,
// 127.0.0.1) are fetched with HttpClient; other hosts cannot be reached. Done from the frame after it was made.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The file is read whole, at once, in the constructor, where Unity's WWW loads it in the
    /// background.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly int startFrame;
        Task<(byte[] bytes, string error)> download;
        byte[] bytesValue;
        string errorValue;
        bool finished;

        public WWW(string url)
        {
            startFrame = Time.frameCount;
            Uri uri;
            if (url != null && Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                if (uri.IsLoopback) download = Fetch(uri);
                else download = Task.FromResult<(byte[], string)>((null, "Cannot resolve destination host"));
            }
            else
            {
                string path = url ?? "";
                if (Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile) path = uri.LocalPath;
                try { download = Task.FromResult<(byte[], string)>((File.ReadAllBytes(path), null)); }
                catch (Exception) { download = Task.FromResult<(byte[], string)>((null, "Couldn't open file " + path)); }
            }
        }

        static async Task<(byte[], string)> Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                    return (body, null);
                }
            }
            catch (Exception e) { return (null, e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host"); }
        }

        // From the frame after the request was made, waits for the download to end (the stand-in's frames are simulated).
        bool Finish()
        {
            if (finished) return true;
            if (Time.frameCount <= startFrame) return false;
            (byte[] bytes, string error) result = download.GetAwaiter().GetResult();
            bytesValue = result.bytes ?? new byte[0];
            errorValue = result.error;
            finished = true;
            return true;
        }

        public bool isDone { get { return Finish(); } }
        public override bool keepWaiting { get { return !Finish(); } }
        public string error { get { return Finish() ? errorValue : null; } }
        public byte[] bytes { get { return Finish() ? bytesValue : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// Dispose does nothing in this stub, while Unity's WWW frees the request and stops a
        /// download still running.
        /// </summary>
        public void Dispose() { }
    }
}
