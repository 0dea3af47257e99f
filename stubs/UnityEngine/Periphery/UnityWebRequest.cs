// Unity engine stand-in (plain, not the real engine): UnityWebRequest GET done for real with
// HttpClient on a background task. Env UNITY_URL_BASE, when set, replaces the scheme and
// host[:port] of every URL (e.g. http://127.0.0.1:8765).
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        public override bool isDone
        {
            get { return webRequest.isDone; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here gives up after 30 seconds and reports "Request timeout"; Unity's
        /// requests have no time limit unless timeout is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;

        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task.Run(Send);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        async Task Send()
        {
            try
            {
                using (HttpResponseMessage r = await client.GetAsync(Rebase(url)))
                {
                    long code = (long)r.StatusCode;
                    downloadHandler.text = await r.Content.ReadAsStringAsync();
                    if (code >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + code + " " + r.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            Thread.MemoryBarrier();
            done = true;
        }

        static string Rebase(string url)
        {
            string bas = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
            if (string.IsNullOrEmpty(bas))
            {
                return url;
            }
            Uri u = new Uri(url);
            return bas.TrimEnd('/') + u.PathAndQuery + u.Fragment;
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
