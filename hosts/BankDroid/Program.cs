using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using MobileApp.App;

namespace BankDroid;

public static class Program
{
    public static void Main()
    {
        // The MAUI console device is the phone's screen and main thread, and Android's main looper runs on it; the
        // system's own dialogs (the biometric prompt) show on its screen, `open <url>` opens a link on the phone and
        // other apps' intents are printed, as on the Android device.
        MauiDevice.Device.Init("BankDroid");
        Android.OS.Looper.PrepareMainLooper(SynchronizationContext.Current, () => MainThread.IsMainThread);
        Android.App.AndroidDevice.Current.SystemDialog = MauiDevice.Screen.Ask;
        MauiDevice.Screen.HostCommands["open"] = AndroidDevice.Screen.Open;
        Android.App.ActivityStack.OtherApp += AndroidDevice.Screen.ShowOtherApp;
        // A crash on the main thread reaches the runtime's handlers, as on Android.
        MauiDevice.Device.UnhandledException += exception => AndroidEnvironment.RaiseThrowable(exception);

        Microsoft.Maui.Controls.Window window = null;
        MauiDevice.Device.Run(async () =>
        {
            // Android creates the head's application, then the launcher starts the activity marked MainLauncher,
            // which opens the app's window.
            var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            AndroidDevice.Device.Launch(typeof(MainActivity));
            while ((window = ((Microsoft.Maui.Controls.Application)application.Application).Windows.FirstOrDefault()) == null)
            {
                await Task.Delay(10);
            }
        });
        MauiDevice.Screen.Run(() => MauiDevice.Device.Start(IPlatformApplication.Current.Services, window), Console.In, Console.Out);
    }
}
