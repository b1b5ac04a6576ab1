using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.Logic.Service;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telmerix.Tests
{
    /// <summary>
    /// The console device (stubs/FormsDevice) with the app's hooks, its settings and data in a temporary folder.
    /// </summary>
    internal static class TestDevice
    {
        static TestDevice()
        {
            var folder = Path.Combine(Path.GetTempPath(), "telmerix-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_FILE", Path.Combine(folder, "settings.json"));
            Environment.SetEnvironmentVariable("TELMERIX_DATA_DIR", Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Path.Combine(folder, "device"));
            // Init on a thread of its own, so no test thread is left as the device's main thread.
            var init = new Thread(() => FormsDevice.Device.Init("Telmerix"));
            init.Start();
            init.Join();
            App.RegisterPlatformHooks();
        }

        public static void Start()
        {
        }
    }

    /// <summary>
    /// The content server's part, on a free localhost port: answers each request with respond(method, path, body).
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LocalServer(Func<string, string, string, (int, string)> respond)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Root = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var (status, answer) = respond(context.Request.HttpMethod, context.Request.Url.PathAndQuery, body);
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        public string Root { get; }

        public void Dispose()
        {
            listener.Close();
        }
    }

    /// <summary>
    /// A page's side of the call queue: waits for the call's TaskDone.
    /// </summary>
    internal sealed class CallRecorder : IApiCallerDone
    {
        private readonly TaskCompletionSource<(object, Exception)> done = new TaskCompletionSource<(object, Exception)>();

        public async Task<(object Result, Exception Error)> Run(CallerWaiting call)
        {
            var queue = new ApiCallerQueueManager(this);
            await queue.EnqueueCaller(call);
            var finished = await Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(20)));
            Assert.True(finished == done.Task, "the call did not finish");
            return done.Task.Result;
        }

        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException) => done.TrySetResult((result, raisedException));

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting) => null;
    }
}
