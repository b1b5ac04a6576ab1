using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MobileApp.Shared;
using Xamarin.Essentials;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Cyveto.Tests
{
    /// <summary>
    /// The app on the console device (stubs/FormsDevice) as "Northbrook Water", its data in a temporary
    /// folder, with the services App registers and a local API that CYVETO_API_URI_BASE points the app at.
    /// </summary>
    public static class TestApp
    {
        public static LocalApi Api { get; } = new LocalApi();

        static TestApp()
        {
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("cyveto-tests").FullName);
            Environment.SetEnvironmentVariable("CYVETO_API_URI_BASE", Api.BaseUri);
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the main thread or runs its loop.
            var init = new Thread(() => FormsDevice.Device.Init("Northbrook Water"));
            init.Start();
            init.Join();
            new App();
        }

        public static void Start()
        {
        }

        public static void ClearCache()
        {
            foreach (var file in Directory.GetFiles(FileSystem.CacheDirectory))
                File.Delete(file);
        }
    }

    /// <summary>
    /// An HTTP listener on a free 127.0.0.1 port: answers a request whose path and query start
    /// with a key of Replies with that reply (404 otherwise) and keeps the requests it saw.
    /// </summary>
    public sealed class LocalApi
    {
        readonly HttpListener listener = new HttpListener();
        public ConcurrentDictionary<string, string> Replies { get; } = new ConcurrentDictionary<string, string>();
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();
        public string BaseUri { get; }

        public LocalApi()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            BaseUri = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(BaseUri);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                var path = context.Request.Url.PathAndQuery;
                Requests.Enqueue(context.Request.HttpMethod + " " + path);
                string body = null;
                foreach (var reply in Replies)
                    if (path.StartsWith(reply.Key, StringComparison.OrdinalIgnoreCase))
                        body = reply.Value;
                var bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
