// Stand-in for the Unity engine: UnityWebRequest, real HTTP on a background task. The environment variable
// STANDIN_SERVER_ORIGIN (e.g. http://127.0.0.1:5055), when set, replaces every http(s) URL's scheme, host and port.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string url, method;
        readonly byte[] body;
        WebHeaderCollection responseHeaders;

        UnityWebRequest(string url, string method, byte[] body) { this.url = url; this.method = method; this.body = body; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null);

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST", formData.data);

        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; } = true;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public string error { get; private set; }

        public string GetResponseHeader(string name) => responseHeaders?[name];

        /// <summary>
        /// The request runs on a thread-pool task, so its results are written off the main thread.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation(Task.Run(Send));

        void Send()
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(Target(url));
                req.Method = method;
                if (timeout > 0) req.Timeout = req.ReadWriteTimeout = timeout * 1000;
                if (body != null)
                {
                    req.ContentType = "application/x-www-form-urlencoded";
                    req.SendChunked = chunkedTransfer;
                    using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException e) when (e.Response is HttpWebResponse r) { resp = r; }
                using (resp)
                using (var s = resp.GetResponseStream())
                using (var m = new MemoryStream())
                {
                    s.CopyTo(m);
                    responseHeaders = resp.Headers;
                    downloadHandler.data = m.ToArray();
                    responseCode = (int)resp.StatusCode;
                    if (isHttpError) error = "HTTP/1.1 " + responseCode + " " + resp.StatusDescription;
                }
            }
            catch (Exception e)
            {
                responseCode = 0;
                isNetworkError = true;
                var status = (e as WebException)?.Status;
                error = status == WebExceptionStatus.Timeout ? "Request timeout"
                    : status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host"
                    : status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host" : e.Message;
            }
        }

        static string Target(string url)
        {
            var origin = Environment.GetEnvironmentVariable("STANDIN_SERVER_ORIGIN");
            var sep = url.IndexOf("://", StringComparison.Ordinal);
            // Unity sends to the URL as given. Here a set origin replaces scheme, host and port,
            // and the path and query are kept.
            if (string.IsNullOrEmpty(origin) || sep < 0 || !url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) return url;
            var path = url.IndexOf('/', sep + 3);
            return origin.TrimEnd('/') + (path < 0 ? "/" : url.Substring(path));
        }
    }
}
