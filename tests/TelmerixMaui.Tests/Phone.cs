using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using MobileApp;
using Telmerix.Tests;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TelmerixMaui.Tests
{
    /// <summary>
    /// The stand-in servers (ContentServer) for the test run, and the phone as hosts/TelmerixMaui makes it
    /// (stubs/MauiDevice, the host's platform hooks, MauiProgram.CreateMauiApp on the console screen) driven by the
    /// screen's commands.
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
        /// the demo app given, runs the screen's commands (after what is done before the app starts) and gives back what
        /// the screen printed.
        /// </summary>
        public static string Use(string commands, bool sameDevice = false, int? demoApp = null, Action before = null)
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
                    Environment.SetEnvironmentVariable("TELMERIX_DEMO_APP", demoApp?.ToString());
                    MauiDevice.Device.Init("TelmerixMaui");
                    TelmerixMaui.Program.Prepare();
                    before?.Invoke();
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
    }
}
