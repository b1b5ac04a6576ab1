using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using MobileApp.Platforms.Android;

namespace TelmerixMauiDroid
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            MauiDevice.Screen.Run(Start(args.FirstOrDefault()).MauiApp, Console.In, Console.Out);
        }

        /// <summary>
        /// The phone: the MAUI device with its address list (the one beside the program unless FORMSDEVICE_ADDRESSES
        /// names another), with Android joined to it, which makes the head's MainApplication (it builds the engine's
        /// MAUI app) and starts its launcher activity, which opens the app's window; the system's dialogs show on the
        /// screen, `open <url>` opens a link on the phone, a push goes to the head's messaging service and a crash on
        /// the main thread reaches the runtime's handlers, as on Android.
        /// </summary>
        public static MauiApplication Start(string launcher)
        {
            if (Environment.GetEnvironmentVariable("FORMSDEVICE_ADDRESSES") == null)
            {
                Environment.SetEnvironmentVariable("FORMSDEVICE_ADDRESSES", Path.Combine(AppContext.BaseDirectory, "addresses.txt"));
            }

            MauiDevice.Device.Init("TelmerixMauiDroid");
            var application = (MauiApplication)AndroidDevice.Joined.Init(typeof(MainApplication).Assembly, MauiDevice.Screen.Print, MauiDevice.Screen.Ask, () => MainThread.IsMainThread);
            MauiDevice.Device.PushReceived += AndroidDevice.Joined.Push;
            MauiDevice.Device.UnhandledException += exception => Android.Runtime.AndroidEnvironment.RaiseThrowable(exception);
            MauiDevice.Screen.HostCommands["open"] = AndroidDevice.Screen.Open;
            MauiDevice.Screen.PlatformLines = AndroidDevice.Joined.Lines;
            MauiDevice.Device.Run(() =>
            {
                AndroidDevice.Joined.Launch(launcher);
                return Task.CompletedTask;
            });
            return application;
        }
    }
}
