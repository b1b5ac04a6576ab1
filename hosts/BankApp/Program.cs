using MobileApp.App;

namespace BankApp;

public static class Program
{
    public static void Main()
    {
        MauiDevice.Device.Init("BankApp");
        // The runtime's unhandled exceptions (on this device also the main thread's crashes) go to the app.
        MauiDevice.Device.UnhandledException += AppGalvelio.HandleUncaughtException;
        AppDomain.CurrentDomain.UnhandledException += (_, e) => AppGalvelio.HandleUncaughtException((Exception)e.ExceptionObject);
        MauiDevice.Screen.Run(MauiProgram.CreateMauiApp(new DevicePlatform()), Console.In, Console.Out);
    }
}
