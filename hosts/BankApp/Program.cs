using MobileApp.App;

namespace BankApp;

public static class Program
{
    public static void Main()
    {
        MauiDevice.Device.Init("BankApp");
        MauiDevice.Screen.Run(MauiProgram.CreateMauiApp(new DevicePlatform()), Console.In, Console.Out);
    }
}
