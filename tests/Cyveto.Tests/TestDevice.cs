using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HarmonyLib;
using MobileApp.Shared.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Cyveto.Tests
{
    /// <summary>
    /// What a phone gives the app, as far as these tests need it: Xamarin.Forms' platform services,
    /// its system resources, the Xamarin.Essentials members the rules read (app name "Northbrook Water", a cache folder,
    /// the network state, the main thread), the services App registers, and a local API listener
    /// that CYVETO_API_URI_BASE points the app at.
    /// </summary>
    public static class TestDevice
    {
        public static string CacheDirectory { get; } = Directory.CreateTempSubdirectory("cyveto-tests").FullName;
        public static NetworkAccess Network { get; set; } = NetworkAccess.Internet;
        public static LocalApi Api { get; } = new LocalApi();

        static TestDevice()
        {
            Environment.SetEnvironmentVariable("CYVETO_API_URI_BASE", Api.BaseUri);
            Device.PlatformServices = new PlatformServices();

            var harmony = new Harmony("cyveto.tests");
            var essentials = typeof(AppInfo).Assembly;
            Patch(harmony, AccessTools.Method(essentials.GetType("Xamarin.Essentials.AppInfo"), "PlatformGetName"), nameof(AppName));
            Patch(harmony, AccessTools.PropertyGetter(essentials.GetType("Xamarin.Essentials.FileSystem"), "PlatformCacheDirectory"), nameof(Cache));
            Patch(harmony, AccessTools.PropertyGetter(essentials.GetType("Xamarin.Essentials.Connectivity"), "PlatformNetworkAccess"), nameof(NetworkState));
            Patch(harmony, AccessTools.PropertyGetter(essentials.GetType("Xamarin.Essentials.MainThread"), "PlatformIsMainThread"), nameof(MainThread));

            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<ConnectivityCheckService>();
            DependencyService.Register<ServiceOutageService>();
        }

        public static void Start()
        {
        }

        public static void ClearCache()
        {
            foreach (var file in Directory.GetFiles(CacheDirectory))
                File.Delete(file);
        }

        static void Patch(Harmony harmony, MethodBase original, string prefix) =>
            harmony.Patch(original, prefix: new HarmonyMethod(typeof(TestDevice).GetMethod(prefix, BindingFlags.NonPublic | BindingFlags.Static)));

        static bool AppName(ref string __result) { __result = "Northbrook Water"; return false; }
        static bool Cache(ref string __result) { __result = CacheDirectory; return false; }
        static bool NetworkState(ref NetworkAccess __result) { __result = Network; return false; }
        static bool MainThread(ref bool __result) { __result = true; return false; }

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
