/*
 * Starts the TelmerixServer child process once per test run, in the static constructor. It waits
 * for the server's "listening on" line to learn its address, then points the app's API, push,
 * store and media settings at it through environment variables. Both output streams feed one
 * concurrent queue: Lines copies it and WaitForLine polls it. Since setup runs in a static
 * constructor, the first use of any member blocks until the server has started or the 60-second
 * wait fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telmerix.Tests
{
    /// <summary>
    /// The stand-in servers (stubs/TelmerixServer, a child process on a free port, its console lines kept) for the
    /// test run, and the app's settings pointed at it; the engine's tests of both generations and of the MAUI head
    /// share it.
    /// </summary>
    internal static class ContentServer
    {
        /// <summary>
        /// Written by the process's output threads while tests read it, so it has to be a
        /// concurrent queue.
        /// </summary>
        static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

        /// <summary>
        /// Base address with no trailing slash, taken from the server's own announcement.
        /// </summary>
        public static string Root { get; }

        static ContentServer()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "TelmerixServer.dll");
            // Port 0 lets the system pick a free port; the real address is only known from the
            // line the server prints.
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0")
            {
                RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
            });
            // When the test host exits, the whole process tree is killed; the exception thrown
            // when the process has already ended is ignored.
            AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { server.Kill(true); } catch (InvalidOperationException) { } };
            // The handlers capture locals, because reading a static of this class on their thread
            // would block until this constructor finished.
            var lines = ServerLines;
            var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            server.OutputDataReceived += (_, e) =>
            {
                // A null Data means the output stream has ended: the server exited before
                // announcing itself, so the wait fails at once instead of running to the timeout.
                if (e.Data == null) { started.TrySetException(new InvalidOperationException("TelmerixServer ended")); return; }
                lines.Enqueue(e.Data);
                if (e.Data.StartsWith("TelmerixServer listening on ")) started.TrySetResult(e.Data.Substring(28).Split(',')[0].Trim());
            };
            server.BeginOutputReadLine();
            server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            server.BeginErrorReadLine();
            if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("TelmerixServer did not start: " + string.Join("\n", ServerLines));
            Root = started.Task.Result.TrimEnd('/');
            // The three settings share one root, and media lives under "/media" on the same
            // server.
            foreach (var setting in new[] { "TELMERIX_API_ROOT", "TELMERIX_PUSH_ROOT", "TELMERIX_STORE_ROOT" })
                Environment.SetEnvironmentVariable(setting, Root);
            Environment.SetEnvironmentVariable("TELMERIX_MEDIA_ROOT", Root + "/media");
        }

        /// <summary>The server's console lines so far.</summary>
        public static IReadOnlyList<string> Lines => ServerLines.ToList();

        /// <summary>Waits for a server line holding every part given.</summary>
        public static string WaitForLine(params string[] parts)
        {
            // Polls every 50 ms, up to 200 times (about 10 seconds plus the time the checks take).
            // The match is case-insensitive, and the newest matching line wins over lines left by
            // earlier tests.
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
