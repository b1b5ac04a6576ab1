/*
 * A local HTTP endpoint for tests, answering every request with a body and status the test can
 * change while it runs and keeping each request so the test can check what was sent. The
 * constructor picks a free port, starts the listener and hands the accept loop to a background
 * thread. That thread records each request, waits DelayMs, then writes the current Status and
 * Body. Dispose closes the listener, which makes the loop's blocking accept throw and ends the
 * thread. The three small classes after it supply fixed environment, session and connectivity
 * values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CYVETO.Api.ApiClient;

namespace Cyveto.Libraries.Tests
{
    /// <summary>
    /// An HTTP listener on a free 127.0.0.1 port that answers every request with the status and
    /// body the test sets, and keeps each request it saw (method, path and query, headers, body).
    /// </summary>
    public sealed class LocalApi : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public ConcurrentQueue<(string Method, string Url, WebHeaderCollection Headers, string Body)> Requests { get; } = new();
        public int Status { get; set; } = 200;
        public string Body { get; set; } = "null";
        public int DelayMs { get; set; }
        public string BaseUri { get; }

        public LocalApi()
        {
            // Binding port 0 makes the OS pick a free port. The probe is stopped at once so the
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseUri);
            listener.Start();
            // The thread is a background thread, so a test run that never disposes the listener
            // can still exit.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose has closed the listener; returning here is the
                // only way the loop ends.
                try { context = listener.GetContext(); } catch { return; }
                var request = context.Request;
                var headers = new WebHeaderCollection();
                // The headers are copied into a new collection, so the queued entry does not
                // depend on the request object after the response is closed.
                foreach (string key in request.Headers) headers[key] = request.Headers[key];
                // The request is queued before the delay, so a test sees it even when the client
                // gives up during DelayMs.
                Requests.Enqueue((request.HttpMethod, request.Url.PathAndQuery, headers, new StreamReader(request.InputStream).ReadToEnd()));
                Thread.Sleep(DelayMs);
                var bytes = Encoding.UTF8.GetBytes(Body);
                // Status and Body are read per request, so a change made between calls applies to
                // the next response. Write errors, for example from a client that has already
                // gone, are swallowed so the loop keeps serving.
                try
                {
                    context.Response.StatusCode = Status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception) { }
            }
        }

        public void Dispose() => listener.Close();
    }

    public class TestEnvironment : IEnvironmentContext
    {
        public string ApiUriBase { get; set; }
        public string ApiTimeout { get; set; } = "30";
        public string CompanyName { get; set; } = "CYVETO";
        public string InstallationId { get; set; } = "install-1";
    }

    public class TestSession : ISessionContext
    {
        public string ApiAccessToken { get; set; } = "token-1";
        public string SessionId { get; set; } = "session-1";
    }

    public class TestConnectivity : IConnectivityCheckService
    {
        public bool HasConnectivity { get; set; } = true;
    }
}
