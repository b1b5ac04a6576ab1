using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using GalaSoft.MvvmLight.Ioc;
using HarmonyLib;
using MobileApp;
using MobileApp.Contracts.Repositories;
using MobileApp.Helpers;
using MobileApp.Repositories;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MatchReport.Tests
{
    /// <summary>
    /// What the phone gives the app in these tests: Xamarin.Forms' platform services, screen and
    /// system resources, the main thread and secure storage of Xamarin.Essentials, dialogs whose
    /// alerts are recorded, the app's own registrations (ViewModelLocator, NavigationHelper) with
    /// the log in a temporary folder, and a local API that MATCHREPORT_API_BASE_URL points at.
    /// </summary>
    public static class TestDevice
    {
        public static ConcurrentDictionary<string, string> SecureStore { get; } = new ConcurrentDictionary<string, string>();
        public static Dialogs Dialogs { get; } = new Dialogs();
        public static LocalApi Api { get; } = new LocalApi();

        static TestDevice()
        {
            Environment.SetEnvironmentVariable("MATCHREPORT_API_BASE_URL", Api.BaseUri);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new Screen();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            UserDialogs.Instance = Dialogs;

            var harmony = new Harmony("matchreport.tests");
            var essentials = typeof(Xamarin.Essentials.MainThread).Assembly;
            Patch(harmony, AccessTools.PropertyGetter(essentials.GetType("Xamarin.Essentials.MainThread"), "PlatformIsMainThread"), nameof(IsMainThread));
            var secureStorage = essentials.GetType("Xamarin.Essentials.SecureStorage");
            Patch(harmony, AccessTools.Method(secureStorage, "PlatformGetAsync"), nameof(GetSecure));
            Patch(harmony, AccessTools.Method(secureStorage, "PlatformSetAsync"), nameof(SetSecure));
            Patch(harmony, AccessTools.Method(secureStorage, "PlatformRemove"), nameof(RemoveSecure));

            ViewModelLocator.Init();
            SimpleIoc.Default.Unregister<ILogRepository>();
            var logPath = Path.Combine(Directory.CreateTempSubdirectory("matchreport-tests").FullName, "log.jsonl");
            SimpleIoc.Default.Register<ILogRepository>(() => new LogRepository(logPath));
            NavigationHelper.SetupNavigation();
        }

        public static void Start()
        {
            SecureStore.Clear();
            Dialogs.Messages.Clear();
            Api.Replies.Clear();
            Api.Requests.Clear();
        }

        static void Patch(Harmony harmony, MethodBase original, string prefix) =>
            harmony.Patch(original, prefix: new HarmonyMethod(typeof(TestDevice).GetMethod(prefix, BindingFlags.NonPublic | BindingFlags.Static)));

        static bool IsMainThread(ref bool __result) { __result = true; return false; }
        static bool GetSecure(string key, ref Task<string> __result) { __result = Task.FromResult(SecureStore.TryGetValue(key, out var v) ? v : null); return false; }
        static bool SetSecure(string key, string data, ref Task __result) { SecureStore[key] = data; __result = Task.CompletedTask; return false; }
        static bool RemoveSecure(string key, ref bool __result) { __result = SecureStore.TryRemove(key, out _); return false; }

        class Screen : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
            public string RuntimePlatform => "Test";
            public void BeginInvokeOnMainThread(Action action) => action();
            public Ticker CreateTicker() => null;
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => input.GetHashCode().ToString("x");
            public string GetMD5Hash(string input) => GetHash(input);
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) { }
            public void StartTimer(TimeSpan interval, Func<bool> callback) { }
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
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
