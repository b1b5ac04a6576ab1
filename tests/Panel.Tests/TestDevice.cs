using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Panel.Tests
{
    /// <summary>
    /// What the phone gives the app here: Xamarin.Forms' platform services (the main thread runs work at
    /// once), secure storage in a temporary folder, the real App with its resources, the alerts shown,
    /// and the panel server: a listener on a free 127.0.0.1 port that Settings points the app at.
    /// </summary>
    public static class TestDevice
    {
        public static PanelServer Server { get; } = new PanelServer();
        public static ConcurrentQueue<string> Alerts { get; } = new ConcurrentQueue<string>();
        public static App App { get; }

        static TestDevice()
        {
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("panel-tests").FullName);
            Device.PlatformServices = new PlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            // The server address as the settings page keeps it; the launch page reads it from there.
            Xamarin.Essentials.SecureStorage.SetAsync(AppConstants.ServerIP, "127.0.0.1").Wait();
            Xamarin.Essentials.SecureStorage.SetAsync(AppConstants.ServerPort, Server.Port.ToString()).Wait();
            Settings.getInstance().IP = "127.0.0.1";
            Settings.getInstance().Port = Server.Port.ToString();
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, "Xamarin.SendAlert", (page, alert) => Alerts.Enqueue(alert.Message));
            // The launch page finds no stored login and moves on to the login page.
            App = new App();
            for (var i = 0; i < 200 && App.MainPage is MobileApp.View.LaunchScreenView; i++)
                Thread.Sleep(25);
        }

        /// <summary>Puts the page on screen as the app's main page, where it can show alerts.</summary>
        public static T Show<T>(T page) where T : Page
        {
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, true);
            App.MainPage = page;
            return page;
        }

        /// <summary>A fresh start: no stored login, no server routes, no calls, no alerts.</summary>
        public static void Reset()
        {
            Xamarin.Essentials.SecureStorage.Remove(AppConstants.JwtTokenSecureKey);
            Xamarin.Essentials.SecureStorage.Remove(AppConstants.UserLoginKey);
            Settings.getInstance().IP = "127.0.0.1";
            Settings.getInstance().Port = Server.Port.ToString();
            Server.Routes.Clear();
            Server.Calls.Clear();
            Alerts.Clear();
        }

        public static async Task WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
                await Task.Delay(25);
            Xunit.Assert.True(condition(), "timed out");
        }

        /// <summary>A JWT whose "exp" lies the given seconds from now.</summary>
        public static string Jwt(int expiresIn)
        {
            static string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return Part("{\"alg\":\"HS256\"}") + "." + Part("{\"sub\":\"ivanov\",\"exp\":" + DateTimeOffset.UtcNow.AddSeconds(expiresIn).ToUnixTimeSeconds() + "}") + ".c2ln";
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
            public string RuntimePlatform => Device.Android;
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
    /// The panel server for the tests: answers "/api/{method}" with the route the test set for that
    /// method (404 otherwise) and keeps every call ("GET get_request_details?request_id=5", its body
    /// and its bearer token).
    /// </summary>
    public sealed class PanelServer
    {
        readonly HttpListener listener = new HttpListener();

        public record Call(string Method, string Path, string Body, string Token);

        public ConcurrentDictionary<string, Func<Call, string>> Routes { get; } = new ConcurrentDictionary<string, Func<Call, string>>();
        public ConcurrentQueue<Call> Calls { get; } = new ConcurrentQueue<Call>();
        public int Port { get; }

        public PanelServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/api/");
            listener.Start();
            Task.Run(Serve);
        }

        public IEnumerable<string> Paths => Calls.Select(c => c.Method + " " + c.Path);

        async Task Serve()
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var call = new Call(context.Request.HttpMethod, context.Request.Url.PathAndQuery.Substring("/api/".Length),
                    new StreamReader(context.Request.InputStream).ReadToEnd(), context.Request.Headers["Authorization"]?.Replace("Bearer ", ""));
                Calls.Enqueue(call);
                var reply = Routes.TryGetValue(call.Path.Split('?')[0], out var route) ? route(call) : null;
                var bytes = Encoding.UTF8.GetBytes(reply ?? "");
                context.Response.StatusCode = reply == null ? 404 : 200;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }
    }
}
