using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TelmerixMaui.Tests
{
    /// <summary>
    /// The stand-in servers (stubs/TelmerixServer, a child process on a free port, its console lines kept) for the
    /// test run, the app's settings pointed at it, and the phone as hosts/TelmerixMaui makes it (stubs/MauiDevice,
    /// the host's platform hooks, MauiProgram.CreateMauiApp on the console screen) driven by the screen's commands.
    /// </summary>
    internal static class Phone
    {
        static readonly Process Server;
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

        static Phone()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "TelmerixServer.dll");
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Server.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("TelmerixServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("TelmerixServer listening on ")) started.TrySetResult(e.Data.Substring(28).Split(',')[0].Trim());
            };
            Server.BeginOutputReadLine();
            Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            Server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("TelmerixServer did not start: " + string.Join("\n", ServerLines));
            var root = started.Task.Result.TrimEnd('/');
            foreach (var setting in new[] { "TELMERIX_API_ROOT", "TELMERIX_PUSH_ROOT", "TELMERIX_STORE_ROOT" })
                Environment.SetEnvironmentVariable(setting, root);
            Environment.SetEnvironmentVariable("TELMERIX_MEDIA_ROOT", root + "/media");
            Environment.SetEnvironmentVariable("FORMSDEVICE_QUIET_MS", "300");
        }

        /// <summary>
        /// Starts the app from its first page on a new device (or the device of the last use), runs the screen's
        /// commands and gives back what the screen printed.
        /// </summary>
        public static string Use(string commands, bool sameDevice = false)
        {
            string printed = null;
            Exception error = null;
            // On a thread of its own, which becomes the device's main thread.
            var phone = new Thread(() =>
            {
                try
                {
                    if (!sameDevice)
                        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("telmerix-maui-tests").FullName);
                    MauiDevice.Device.Init("TelmerixMaui");
                    TelmerixMaui.Program.RegisterPlatformHooks();
                    // A phone starts the app in a new process: the engine's navigation state starts anew.
                    MobileApp.Ui.Navigation.NavigationState.NavigationPage = null;
                    MobileApp.Ui.Navigation.NavigationState.NavigationMenu = null;
                    var screen = new StringWriter();
                    MauiDevice.Screen.Run(MauiProgram.CreateMauiApp(), new StringReader("wait 1000\n" + commands + "\nquit\n"), screen);
                    printed = screen.ToString();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            phone.Start();
            phone.Join();
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
            return printed;
        }

        /// <summary>The commands that open the menu's entry.</summary>
        public static string Open(string entry) => $"tap 1\ntap {entry}\nwait 2000\n";

        /// <summary>The commands that sign in on the content's account page.</summary>
        public static string SignIn(string email, string password) =>
            Open("My account") + $"type 2 {email}\ntype 3 {password}\ntap 6\ntap Login\nwait 3000\n";

        /// <summary>The server's console lines so far.</summary>
        public static IReadOnlyList<string> Lines => ServerLines.ToList();

        /// <summary>Waits for a server line holding every part given.</summary>
        public static string WaitForLine(params string[] parts)
        {
            for (var waited = 0; waited < 10_000; waited += 50)
            {
                var line = ServerLines.LastOrDefault(l => parts.All(p => l.Contains(p, StringComparison.OrdinalIgnoreCase)));
                if (line != null)
                    return line;
                Thread.Sleep(50);
            }
            throw new TimeoutException("No server line with " + string.Join(", ", parts));
        }
    }
}
