using Android.Runtime;
using Microsoft.Maui.ApplicationModel;
using MobileApp.App;

namespace BankDroid;

public static class Program
{
    public static void Main()
    {
        MauiDevice.Screen.Run(Start().MauiApp, Console.In, Console.Out);
    }

    /// <summary>
    /// The phone: the MAUI console device with Android joined to it (stubs/AndroidDevice, Joined), which makes the
    /// head's MainApplication (it builds the app on DrameLix's AndroidPlatform) and starts its launcher activity,
    /// which opens the app's window; the system's dialogs (the biometric prompt) show on the screen, `open <url>`
    /// opens a link on the phone, a push goes to the app's messaging service and a crash on the main thread reaches
    /// the runtime's handlers, as on Android.
    /// </summary>
    public static MainApplication Start()
    {
        MauiDevice.Device.Init("BankDroid");
        var application = (MainApplication)AndroidDevice.Joined.Init(typeof(MainApplication).Assembly, MauiDevice.Screen.Print, MauiDevice.Screen.Ask, () => MainThread.IsMainThread);
        MauiDevice.Device.PushReceived += AndroidDevice.Joined.Push;
        MauiDevice.Device.UnhandledException += exception => AndroidEnvironment.RaiseThrowable(exception);
        MauiDevice.Screen.HostCommands["open"] = AndroidDevice.Screen.Open;
        MauiDevice.Screen.PlatformLines = AndroidDevice.Joined.Lines;
        MauiDevice.Device.Run(() =>
        {
            AndroidDevice.Joined.Launch();
            return Task.CompletedTask;
        });
        return application;
    }
}
