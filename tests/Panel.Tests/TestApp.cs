using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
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
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Panel.Tests
{
    /// <summary>
    /// The app on the console device (stubs/FormsDevice), its secure storage in a temporary folder, the
    /// alerts it shows (each answered with its OK button), and the panel server: a listener on a free
    /// 127.0.0.1 port that the stored server address points the app at.
    /// </summary>
    public static class TestApp
    {
        public static PanelServer Server { get; } = new PanelServer();
        public static ConcurrentQueue<string> Alerts { get; } = new ConcurrentQueue<string>();
        public static App App { get; private set; }

        static TestApp()
        {
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("panel-tests").FullName);
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the main thread or runs its loop.
            var init = new Thread(() => FormsDevice.Device.Init("Panel"));
            init.Start();
            init.Join();
            // The server address as the settings page keeps it; the launch page reads it from there.
            SecureStorage.SetAsync(AppConstants.ServerIP, "127.0.0.1").Wait();
            SecureStorage.SetAsync(AppConstants.ServerPort, Server.Port.ToString()).Wait();
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, "Xamarin.SendAlert", (page, alert) =>
            {
                Alerts.Enqueue(alert.Message);
                alert.SetResult(false);
            });
            // The launch page finds no stored login and moves on to the login page.
            FormsDevice.Device.Run(async () =>
            {
                App = new App();
                await WaitFor(() => !(App.MainPage is MobileApp.View.LaunchScreenView));
            });
        }

        /// <summary>Puts the page on screen as the app's main page, where it can show alerts. On the main thread.</summary>
        public static T Show<T>(T page) where T : Page
        {
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, true);
            App.MainPage = page;
            return page;
        }

        /// <summary>A fresh start: no stored login, no server routes, no calls, no alerts.</summary>
        public static void Reset()
        {
            SecureStorage.Remove(AppConstants.JwtTokenSecureKey);
            SecureStorage.Remove(AppConstants.UserLoginKey);
            Settings.getInstance().IP = "127.0.0.1";
            Settings.getInstance().Port = Server.Port.ToString();
            Server.Routes.Clear();
            Server.Calls.Clear();
            Alerts.Clear();
        }

        /// <summary>Lets the app run until the condition holds, for at most 30 s.</summary>
        public static async Task WaitFor(Func<bool> condition)
        {
            var waited = Stopwatch.StartNew();
            while (!condition() && waited.Elapsed < TimeSpan.FromSeconds(30))
                await Task.Delay(20);
            Xunit.Assert.True(condition(), "timed out");
        }

        /// <summary>A JWT whose "exp" lies the given seconds from now.</summary>
        public static string Jwt(int expiresIn)
        {
            static string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return Part("{\"alg\":\"HS256\"}") + "." + Part("{\"sub\":\"ivanov\",\"exp\":" + DateTimeOffset.UtcNow.AddSeconds(expiresIn).ToUnixTimeSeconds() + "}") + ".c2ln";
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
