using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The garment API for the tests on a free 127.0.0.1 port: answers a path with the reply set for it (404
/// otherwise) and keeps every request. GARMENT_API_URL and GARMENT_COUNTRIES_URL point the app at it.
/// </summary>
public sealed class GarmentServer
{
    public static GarmentServer Instance { get; } = new GarmentServer();

    readonly HttpListener listener = new HttpListener();

    public record Request(string Method, string Path, string ContentType, string Body);

    public ConcurrentDictionary<string, (int Status, string Body)> Replies { get; } = new ConcurrentDictionary<string, (int, string)>();
    public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();
    public string Url { get; }

    [ModuleInitializer]
    internal static void PointTheAppHere()
    {
        Environment.SetEnvironmentVariable("GARMENT_API_URL", Instance.Url + "/api/garment");
        Environment.SetEnvironmentVariable("GARMENT_COUNTRIES_URL", Instance.Url + "/uploads/countries.json");
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(Path.GetTempPath(), "garment-tests-" + Guid.NewGuid().ToString("N")));
    }

    GarmentServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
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
            var (status, body) = Replies.TryGetValue(request.Path, out var reply) ? reply : (404, "");
            context.Response.StatusCode = status;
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
