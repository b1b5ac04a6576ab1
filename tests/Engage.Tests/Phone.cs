using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MobileApp;
using Xamarin.Forms;
using Xunit.Abstractions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The stand-in gateway (stubs/EngageGatewayServer) as a child process on a free port, its console lines kept.</summary>
sealed class Gateway : IDisposable
{
    readonly Process process;
    readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();

    public Gateway(int tokenMinutes = 60)
    {
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "EngageGatewayServer.dll")}\" --urls http://127.0.0.1:0")
        {
            RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory
        };
        start.Environment["ENGAGE_TOKEN_MINUTES"] = tokenMinutes.ToString();
        process = Process.Start(start);
        var child = process;
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { child.Kill(true); } catch (InvalidOperationException) { } };
        var started = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        process.OutputDataReceived += (_, e) =>
        {
            if (e.Data == null) { started.TrySetException(new InvalidOperationException("EngageGatewayServer ended")); return; }
            lines.Enqueue(e.Data);
            if (e.Data.StartsWith("EngageGatewayServer listening on ")) started.TrySetResult(e.Data.Substring(33).Split(',')[0].Trim());
        };
        process.BeginOutputReadLine();
        if (!started.Task.Wait(TimeSpan.FromSeconds(60)))
            throw new TimeoutException("EngageGatewayServer did not start");
        Url = started.Task.Result.TrimEnd('/');
    }

    public string Url { get; }

    /// <summary>Waits for the count-th server line (from 1) that holds the part given, e.g. the second "[sms]".</summary>
    public string Line(string part, int count = 1)
    {
        for (var waited = 0; waited < 20_000; waited += 50)
        {
            var found = lines.Where(l => l.Contains(part)).Skip(count - 1).FirstOrDefault();
            if (found != null)
                return found;
            Thread.Sleep(50);
        }
        throw new TimeoutException("No server line with " + part);
    }

    /// <summary>The one-time code of the count-th text the gateway sent.</summary>
    public string Code(int count = 1) => Line("[sms]", count).Split(' ').Last();

    public void Dispose() => process.Kill(true);
}

/// <summary>
/// The app as the host starts it (hosts/Engage Program.Init: the device, the toasts, the platform's services), run on
/// the console device with the user's commands; what the screen showed comes back. A command given as a function is
/// made when the screen reads it, after the commands before it have run as far as the gateway (e.g. a texted code).
/// </summary>
static class Phone
{
    static string home;

    public static string Run(Gateway gateway, ITestOutputHelper log, bool fresh, params object[] commands) => Run(gateway, log, fresh, null, commands);

    public static string Run(Gateway gateway, ITestOutputHelper log, bool fresh, Func<Page> firstPage, params object[] commands)
    {
        if (fresh || home == null)
            home = Directory.CreateTempSubdirectory("engage-tests").FullName;
        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", home);
        Environment.SetEnvironmentVariable("ENGAGE_SOAP_URL", gateway.Url + "/PortalGateway.svc");
        Constants.QuickPayGateWayURL = gateway.Url + "/quickpay";
        Xamarin.Forms.Internals.Ticker.SetDefault(null); // each run's device makes its own animation ticker
        Engage.Program.Init("EngageTests");
        App.MobileApi = App.CreateMobileApi(gateway.Url + "/PortalGateway.svc");
        var screen = new StringWriter();
        var console = Console.Out;
        Console.SetOut(screen);
        try
        {
            var app = new App();
            if (firstPage != null)
                app.MainPage = firstPage();
            FormsDevice.Screen.Run(app, new Commands(commands), screen);
        }
        finally
        {
            Console.SetOut(console);
        }
        log.WriteLine(screen.ToString());
        return screen.ToString();
    }

    sealed class Commands : TextReader
    {
        readonly Queue<object> commands;

        public Commands(IEnumerable<object> commands) => this.commands = new Queue<object>(commands);

        public override string ReadLine()
        {
            if (commands.Count == 0)
                return null;
            var next = commands.Dequeue();
            try
            {
                return next is Func<string> make ? make() : (string)next;
            }
            catch (TimeoutException)
            {
                return null; // what the command waits for never came: the input ends
            }
        }
    }
}
