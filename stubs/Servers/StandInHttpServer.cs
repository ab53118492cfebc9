// Shared by the server stand-ins: a small HTTP server on this machine (HttpListener), answering
// each request on a background thread through the stand-in's own handler.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace StandIns
{
    public abstract class StandInHttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Thread thread;
        /// <summary>Recorded: each request's method and path, e.g. "GET /gamemode".</summary>
        public readonly System.Collections.Generic.List<string> requests = new System.Collections.Generic.List<string>();

        protected StandInHttpServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>Answers one request: the status, its reason text and the body.</summary>
        protected abstract (int status, string reason, string body) Handle(string method, string path, string authorization, string body);

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                (int status, string reason, string text) answer;
                lock (this)
                {
                    requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                    try { answer = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body); }
                    catch (Exception e) { answer = (500, "Internal Server Error", e.Message); }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer.text ?? "");
                context.Response.StatusCode = answer.status;
                context.Response.StatusDescription = answer.reason;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
