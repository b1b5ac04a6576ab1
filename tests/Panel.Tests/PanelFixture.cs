using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Helpers;
using Xamarin.Essentials;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Panel.Tests
{
    /// <summary>
    /// One stand-in server (stubs/PanelServer, a child process on a free port) for the test run, PANEL_SERVER_KEY shared
    /// by the server and the app, the device (stubs/FormsDevice) with its data in a temporary folder and the server's
    /// address stored as the app's settings page stores it. Run starts the app as the host does and works its screen.
    /// </summary>
    public static class PanelFixture
    {
        static readonly Process Server;
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

        public static int Port { get; }

        /// <summary>The log-in page's fields and button, as an engineer signs in.</summary>
        public static readonly string[] LogIn = { "type 2 ivanov", "type 3 Panel#2024", "tap Войти" };

        static PanelFixture()
        {
            Environment.SetEnvironmentVariable(CryptoHelper.ServerKeyVariable, "panel-tests-key");
            var dll = Path.Combine(AppContext.BaseDirectory, "PanelServer.dll");
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            // The handlers touch locals only: a static of this class read on their thread would wait for this constructor.
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Server.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("PanelServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("PanelServer listening on ")) started.TrySetResult(e.Data.Substring(25).Split(',')[0].Trim());
            };
            Server.BeginOutputReadLine();
            Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            Server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("PanelServer did not start: " + string.Join("\n", ServerLines));
            Port = new Uri(started.Task.Result).Port;

            Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("panel-tests").FullName);
            FormsDevice.Device.Init("Panel");
            SecureStorage.SetAsync(AppConstants.ServerIP, "127.0.0.1").Wait();
            SecureStorage.SetAsync(AppConstants.ServerPort, Port.ToString()).Wait();
        }

        /// <summary>Starts the app as the host does (Program.Start), runs the commands on its screen and gives what the screen showed.</summary>
        public static string Run(params string[] commands)
        {
            FormsDevice.Device.Init("Panel");
            var screen = new StringWriter();
            Program.Start(new StringReader(string.Join("\n", commands)), screen);
            return screen.ToString();
        }

        /// <summary>Run from the log-in page, signed out first, signing in before the commands.</summary>
        public static string RunSignedIn(params string[] commands)
        {
            FormsDevice.Device.Init("Panel");
            SecureStorage.Remove(AppConstants.JwtTokenSecureKey);
            return Run(LogIn.Concat(commands).ToArray());
        }

        /// <summary>What the screen showed after the first command given as "> command", up to the next command.</summary>
        public static string After(string screen, string command) => Block(screen, screen.IndexOf("> " + command + Environment.NewLine, StringComparison.Ordinal));

        /// <summary>What the screen showed after the last such command.</summary>
        public static string AfterLast(string screen, string command) => Block(screen, screen.LastIndexOf("> " + command + Environment.NewLine, StringComparison.Ordinal));

        static string Block(string screen, int start)
        {
            if (start < 0)
                throw new InvalidOperationException("No such command in:" + Environment.NewLine + screen);
            var end = screen.IndexOf(Environment.NewLine + "> ", start + 2, StringComparison.Ordinal);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }
    }
}
