using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MobileApp;
using MobileApp.Helpers;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MatchReport.Tests
{
    /// <summary>
    /// The app on the console device (stubs/FormsDevice), its secure storage and log in a temporary
    /// folder, with dialogs whose alerts are recorded, the app's own registrations (ViewModelLocator,
    /// NavigationHelper) and a local API that MATCHREPORT_API_BASE_URL points at.
    /// </summary>
    public static class TestApp
    {
        public static Dialogs Dialogs { get; } = new Dialogs();
        public static LocalApi Api { get; } = new LocalApi();

        static TestApp()
        {
            var folder = Directory.CreateTempSubdirectory("matchreport-tests").FullName;
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", folder);
            Environment.SetEnvironmentVariable("MATCHREPORT_API_BASE_URL", Api.BaseUri);
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the main thread or runs its loop.
            var init = new Thread(() => FormsDevice.Device.Init("MatchReport"));
            init.Start();
            init.Join();
            UserDialogs.Instance = Dialogs;

            ViewModelLocator.Init();
            NavigationHelper.SetupNavigation();
        }

        public static void Start()
        {
            File.Delete(Path.Combine(Directory.CreateDirectory(FormsDevice.Device.DataDirectory).FullName, "securestorage.json"));
            Dialogs.Messages.Clear();
            Api.Replies.Clear();
            Api.Requests.Clear();
        }
    }

    /// <summary>
    /// The console dialogs, with every alert message recorded.
    /// </summary>
    public class Dialogs : ConsoleUserDialogs, IUserDialogs
    {
        public ConcurrentQueue<string> Messages { get; } = new ConcurrentQueue<string>();
        IDisposable IUserDialogs.Alert(string message, string title, string okText) { Messages.Enqueue(message); return Alert(message, title, okText); }
        Task IUserDialogs.AlertAsync(string message, string title, string okText) { Messages.Enqueue(message); return AlertAsync(message, title, okText); }
    }

    /// <summary>
    /// An HTTP listener on a free 127.0.0.1 port: a request gets the status and body of the longest
    /// key of Replies its method and path start with ("GET /api/v3/fixtures"), others 404; it keeps
    /// each request (method and path, Authorization header, body).
    /// </summary>
    public sealed class LocalApi
    {
        readonly HttpListener listener = new HttpListener();
        public ConcurrentDictionary<string, (int Status, string Body)> Replies { get; } = new ConcurrentDictionary<string, (int, string)>();
        public ConcurrentQueue<(string Request, string Authorization, string Body)> Requests { get; } = new ConcurrentQueue<(string, string, string)>();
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

        public void Reply(string request, object body, int status = 200) =>
            Replies[request] = (status, body as string ?? Newtonsoft.Json.JsonConvert.SerializeObject(body));

        void Serve()
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                var request = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery;
                Requests.Enqueue((request, context.Request.Headers["Authorization"], new StreamReader(context.Request.InputStream).ReadToEnd()));
                (int Status, string Body) reply = (404, "");
                var matched = "";
                foreach (var r in Replies)
                    if (request.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase) && r.Key.Length > matched.Length)
                        (matched, reply) = (r.Key, r.Value);
                var bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
