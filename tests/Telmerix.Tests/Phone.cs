using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using MobileApp;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Telmerix.Tests
{
    /// <summary>
    /// The stand-in servers (ContentServer) for the test run, and the phone as the host makes it (stubs/FormsDevice,
    /// the host's Prepare, the real App on the console screen) driven by the screen's own commands.
    /// </summary>
    internal static class Phone
    {
        static Phone()
        {
            _ = ContentServer.Root;
            Environment.SetEnvironmentVariable("FORMSDEVICE_QUIET_MS", "300");
        }

        /// <summary>
        /// Starts the app from its first page on a new device (or the device of the last use), in demo mode with
        /// the demo app given (and a push message reaching the device as the app starts), runs the screen's commands
        /// and gives back what the screen printed.
        /// </summary>
        public static string Use(string commands, bool sameDevice = false, int? demoApp = null, string pushAtStart = null)
        {
            string printed = null;
            Exception error = null;
            // On a thread of its own, which becomes the device's main thread.
            var phone = new Thread(() =>
            {
                try
                {
                    if (!sameDevice)
                        Environment.SetEnvironmentVariable("FORMSDEVICE_HOME", Directory.CreateTempSubdirectory("telmerix-tests").FullName);
                    Environment.SetEnvironmentVariable("TELMERIX_DEMO_APP", demoApp?.ToString());
                    FormsDevice.Device.Init("Telmerix");
                    Program.Prepare();
                    var screen = new StringWriter();
                    // A phone starts the app in a new process: the engine's navigation state starts anew.
                    MobileApp.Ui.Container.NavigationState.Reset();
                    MobileApp.Ui.Container.NavigationState.NavigationPage = null;
                    MobileApp.Ui.Container.NavigationState.DetailPage = null;
                    var app = new App();
                    if (pushAtStart != null)
                        FormsDevice.Device.Push(new System.Collections.Generic.Dictionary<string, string> { ["message"] = pushAtStart });
                    FormsDevice.Screen.Run(app, new StringReader("wait 1000\n" + commands + "\nquit\n"), screen);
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

        /// <summary>The commands that sign in on the content's account page.</summary>
        public static string SignIn(string email, string password) =>
            $"tap My account\nwait 2000\ntype 2 {email}\ntype 3 {password}\ntap 6\ntap Login\nwait 3000\n";

        public const string Ana = "ana.muller@sion.example", Secret = "Secret#2024";
    }
}
