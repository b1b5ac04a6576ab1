using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One stand-in server (stubs/CanvassServer, a child process on a free port, its console lines kept) for the test run,
/// CANVASS_API_URL pointed at it and the device's data in a temporary folder.
/// </summary>
public static class CanvassFixture
{
    static readonly Process Server;
    static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

    public static string Url { get; }

    static CanvassFixture()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "CanvassServer.dll");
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
            if (e.Data == null) { started.TrySetException(new InvalidOperationException("CanvassServer ended")); return; }
            lines.Enqueue(e.Data);
            if (e.Data.StartsWith("CanvassServer listening on ")) started.TrySetResult(e.Data.Substring(27).Split(',')[0].Trim());
        };
        Server.BeginOutputReadLine();
        Server.ErrorDataReceived += (_, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
        Server.BeginErrorReadLine();
        if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
            throw new TimeoutException("CanvassServer did not start: " + string.Join("\n", ServerLines));
        Url = started.Task.Result.TrimEnd('/');
        Environment.SetEnvironmentVariable("CANVASS_API_URL", Url);
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("canvass-tests").FullName);
        // A loaded machine (the other test projects run beside these) may keep the app busy past the device's 10 s.
        Environment.SetEnvironmentVariable("FORMSDEVICE_WAIT_MS", "60000");
    }

    /// <summary>The server's console lines so far ("[sms] …", "[visit] …", "[mail] …").</summary>
    public static IReadOnlyList<string> Lines => ServerLines.ToList();

    /// <summary>Waits for a server line after the first <paramref name="skip"/> that holds every part given.</summary>
    public static string WaitForLine(int skip, params string[] parts)
    {
        for (var waited = 0; waited < 20_000; waited += 50)
        {
            var line = ServerLines.Skip(skip).LastOrDefault(l => parts.All(p => l.Contains(p, StringComparison.OrdinalIgnoreCase)));
            if (line != null)
                return line;
            Thread.Sleep(50);
        }
        throw new TimeoutException("No server line with " + string.Join(", ", parts));
    }

    /// <summary>
    /// The screen's commands to log in as a volunteer from the splash screen: the user name, then the code the server
    /// texted (read from its console once the app asked for it), one digit a box.
    /// </summary>
    public static IEnumerable<string> LogIn(string user, string wrongCode = null)
    {
        var sent = ServerLines.Count;
        yield return "wait 6000";
        yield return "type 2 " + user;
        yield return "tap CONTINUE";
        var code = wrongCode ?? WaitForLine(sent, "[sms]", $"({user})").Split(' ').Last();
        for (var i = 0; i < 5; i++)
            yield return $"type {i + 2} {code[i]}";
    }

    /// <summary>Gives the screen its commands one at a time, as they are asked for.</summary>
    public sealed class Script : TextReader
    {
        readonly IEnumerator<string> commands;

        public Script(IEnumerable<string> commands) => this.commands = commands.GetEnumerator();

        public override string ReadLine() => commands.MoveNext() ? commands.Current : null;
    }
}
