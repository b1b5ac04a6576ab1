using System;

namespace LoyaltyApp
{
    public static class Program
    {
        public static void Main()
        {
            AndroidDevice.Device.Init("LoyaltyApp");
            // The launcher starts the app's splash screen, where the app's own flow begins (it loads the saved apps
            // and logs the app in, then opens the container's home or an app's log-in).
            AndroidDevice.Device.Launch(typeof(MobileApp.Android.Activities.SplashActivity));
            AndroidDevice.Screen.Run(Console.In, Console.Out);
        }
    }
}
