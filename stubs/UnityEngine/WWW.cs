// Engine stand-in for Unity's WWW: a real HTTP request made in the background; null postData is a GET.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        /// <summary>
        /// Requests time out after 20 seconds, a limit Unity's WWW does not set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        string body;
        string failure;
        bool disposed;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.InnerException != null ? e.InnerException.Message : e.Message; body = ""; }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string text { get { Check(); return isDone ? body ?? "" : ""; } }
        public string error { get { Check(); return isDone ? failure : null; } }
        /// <summary>
        /// Disposing leaves the request running in the background, whereas Unity's Dispose aborts
        /// it.
        /// </summary>
        public void Dispose() { disposed = true; body = null; }
        void Check() { if (disposed) throw new ObjectDisposedException("WWW"); }
    }
}
