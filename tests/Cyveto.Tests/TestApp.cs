using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Cyveto.Tests
{
    /// <summary>
    /// One stand-in server (stubs/CyvetoApiServer, a child process on a free port, its console lines kept) for the
    /// test run, the CYVETO_* settings pointed at it, and the app in this process as the host loads it (Program.Init,
    /// then Program.LoadApplication) on the console device with its data in a temporary folder, for the rule tests.
    /// </summary>
    public static class TestApp
    {
        static readonly Process Server;
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

        public static string ApiUri { get; }

        /// <summary>The folder of the devices of this test run.</summary>
        public static string Home { get; }
        public static HttpClient Http { get; } = new HttpClient();

        static TestApp()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "CyvetoApiServer.dll");
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            // The handlers touch locals only: a static of this class read on their thread would wait for this constructor.
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Server.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("CyvetoApiServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("CyvetoApiServer listening on ")) started.TrySetResult(e.Data.Substring(29).Split(',')[0].Trim());
            };
            Server.BeginOutputReadLine();
            Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            Server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("CyvetoApiServer did not start: " + string.Join("\n", ServerLines));
            ApiUri = started.Task.Result.TrimEnd('/');

            Environment.SetEnvironmentVariable("CYVETO_API_URI_BASE", ApiUri + "/");
            Environment.SetEnvironmentVariable("CYVETO_WEBSITE_URI", ApiUri);
            Home = Directory.CreateTempSubdirectory("cyveto-tests").FullName;
            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Home);
            // On a thread of its own: outside FormsDevice.Device.Run no test thread is the main thread or runs its loop.
            var init = new Thread(Program.Init);
            init.Start();
            init.Join();
            FormsDevice.Device.Run(() => { Program.LoadApplication(); return Task.CompletedTask; });
        }

        public static void Start()
        {
        }

        public static void ClearCache()
        {
            foreach (var file in Directory.GetFiles(FileSystem.CacheDirectory))
                File.Delete(file);
        }

        /// <summary>Waits for the last server line that holds every part given (e.g. "[mail] To dan…", "reset code").</summary>
        public static string WaitForLine(params string[] parts)
        {
            for (var waited = 0; waited < 20_000; waited += 50)
            {
                var line = ServerLines.LastOrDefault(l => parts.All(p => l.Contains(p, StringComparison.OrdinalIgnoreCase)));
                if (line != null)
                    return line;
                Thread.Sleep(50);
            }
            throw new TimeoutException("No server line with " + string.Join(", ", parts) + " in:\n" + string.Join("\n", ServerLines));
        }
    }

    /// <summary>
    /// The host program (hosts/Cyveto) started on a device of its own (a temporary folder, or the one of an earlier
    /// phone), the lines typed on its console screen; Quit returns all the screen showed.
    /// </summary>
    public sealed class Phone
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public string Device { get; }

        public Phone(string device = null)
        {
            TestApp.Start();
            Device = device ?? Directory.CreateDirectory(Path.Combine(TestApp.Home, "phone-" + Guid.NewGuid().ToString("N"))).FullName;
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Cyveto.dll")}\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory
            };
            start.Environment["FORMSDEVICE_HOME"] = Device;
            process = Process.Start(start);
            process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public static string Run(params string[] commands) => new Phone().Do(commands).Quit();

        public Phone Do(params string[] commands)
        {
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            return this;
        }

        public string Quit()
        {
            Do("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(180_000))
            {
                process.Kill(true);
                throw new TimeoutException("The host did not quit:\n" + output);
            }
            process.WaitForExit();
            lock (output)
                return output.ToString();
        }

        /// <summary>A preference the app keeps on this phone.</summary>
        public string Preference(string key) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(Device, Program.AppName, "preferences.json"))).RootElement.GetProperty("").GetProperty(key).GetString();

        public static string[] SignIn(string email, string password) => new[] { $"type 3 {email}", $"type 4 {password}", "tap Log in" };

        public static string[] With(string[] first, params string[] more) => first.Concat(more).ToArray();

        /// <summary>What the screen showed after the last time the command was given.</summary>
        public static string After(string screen, string command) => screen.Substring(screen.LastIndexOf("> " + command + Environment.NewLine, StringComparison.Ordinal));
    }
}
