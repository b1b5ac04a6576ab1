/*
 * Serves scripted HTTP replies on a background thread for the client's error-path tests, with one
 * listener shared by all of them. Tests set Replies, run the client, then read Requests or Last,
 * and call Reset between tests because the instance is shared.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// For the API client's error paths: a listener on a free 127.0.0.1 port that answers a path with the reply set for it
/// (404 otherwise) and keeps every request.
/// </summary>
public sealed class ScriptedApi
{
    public static ScriptedApi Instance { get; } = new ScriptedApi();

    readonly HttpListener listener = new HttpListener();

    public record Request(string Method, string Path, string ContentType, string Body);

    /// <summary>
    /// Keyed by absolute path alone, so the method and the query string do not change the reply.
    /// </summary>
    public ConcurrentDictionary<string, (int Status, string Body)> Replies { get; } = new ConcurrentDictionary<string, (int, string)>();
    public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();
    public string Url { get; }

    ScriptedApi()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // Port 0 lets the system choose a free port; the probe is stopped so that HttpListener can
        // bind the same one.
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public Request Last(string path) => Requests.LastOrDefault(r => r.Path == path);

    public void Reset()
    {
        Replies.Clear();
        Requests.Clear();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            var context = listener.GetContext();
            var request = new Request(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.ContentType,
                new StreamReader(context.Request.InputStream).ReadToEnd());
            Requests.Enqueue(request);
            // A path with no reply gets 404 and an empty body.
            var (status, body) = Replies.TryGetValue(request.Path, out var reply) ? reply : (404, "");
            context.Response.StatusCode = status;
            // A 204 is sent with no body and no content type.
            if (status != 204)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            context.Response.Close();
        }
    }
}
