using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Loyalty.Tests
{
    /// <summary>
    /// One stand-in server (stubs/LoyaltyServer, a child process on a free port, its console lines kept) for the test
    /// run; the app runs as hosts/LoyaltyApp (a child process on a fresh device folder, its screen read back).
    /// </summary>
    public static class LoyaltyFixture
    {
        static readonly Process Server;
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

        public static string ServerUrl { get; }

        /// <summary>The first screen's location question, then Ana's e-mail log-in to Bean There Café.</summary>
        public const string EmailLogIn = "answer Allow\ntap Bean\ntap Log in with e-mail\ntap I have\ntype 4 ana@example.org\ntype 5 Secret#2024\ntap Log in\n";

        /// <summary>The first screen's location question, then a Facebook log-in to Bean There Café.</summary>
        public const string FacebookLogIn = "answer Allow\ntap Bean\ntap Log in with Facebook\n";

        static LoyaltyFixture()
        {
            Server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "LoyaltyServer.dll")}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory,
            });
            var server = Server;
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            // The handlers touch locals only: a static of this class read on their thread would wait for this constructor.
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Server.OutputDataReceived += (_, e) =>
            {
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("LoyaltyServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("LoyaltyServer listening on ")) started.TrySetResult(e.Data.Substring(27).Split(',')[0].Trim());
            };
            Server.BeginOutputReadLine();
            Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            Server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("LoyaltyServer did not start: " + string.Join("\n", ServerLines));
            ServerUrl = started.Task.Result.TrimEnd('/');
        }

        /// <summary>
        /// Starts the app as `dotnet run --project hosts/LoyaltyApp` does, on a fresh device (or the data folder given)
        /// pointed at the server, types the commands (then quit) and gives what the screen printed.
        /// </summary>
        public static string RunApp(string commands, string facebookUser = "Tess Tester <tess@example.org>", string device = null)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "LoyaltyApp.dll")}\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            start.Environment["ANDROID_DATA"] = device ?? Directory.CreateTempSubdirectory("loyalty-device").FullName;
            start.Environment["LOYALTY_API_URL"] = ServerUrl;
            start.Environment["AMAZON_SNS_URL"] = ServerUrl + "/sns";
            start.Environment["GOOGLE_DIRECTIONS_URL"] = ServerUrl + "/maps/api/directions/json";
            start.Environment["FORMSDEVICE_LOCATION"] = "53.79,-1.54";
            start.Environment["FACEBOOK_STANDIN_USER"] = facebookUser;
            using var app = Process.Start(start);
            var output = app.StandardOutput.ReadToEndAsync();
            var errors = app.StandardError.ReadToEndAsync();
            app.StandardInput.Write(commands.TrimEnd('\n') + "\nquit\n");
            app.StandardInput.Close();
            if (!app.WaitForExit(180_000))
            {
                app.Kill(true);
                throw new TimeoutException("The app did not end: " + output.Result);
            }
            return output.Result + errors.Result;
        }

        /// <summary>A fresh Facebook user, "First Last &lt;first.N@example.org&gt;".</summary>
        public static string NewFacebookUser(string first) => $"{first} Tester <{first.ToLowerInvariant()}.{Guid.NewGuid().ToString("N")[..8]}@example.org>";

        /// <summary>Waits for the last server line that holds every part given.</summary>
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
