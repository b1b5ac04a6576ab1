using System;
using MobileApp;
using MobileApp.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Canvass
{
    public static class Program
    {
        public static void Main()
        {
            Start();
            FormsDevice.Screen.Run(new App(), Console.In, Console.Out);
        }

        /// <summary>
        /// What the platform head does before it loads the app: the device, the device service the pages take from
        /// DependencyService, the screen and app values in deviceParam, the push token the platform's push service
        /// gave (SecureStorage TokenId), whether the device has a passcode lock, and whether this is a test build
        /// (CANVASS_TEST_BUILD: the server switch and geo toggle on the log-in and account pages).
        /// </summary>
        public static void Start()
        {
            FormsDevice.Device.Init("Canvass");
            DependencyService.Register<IDeviceService, DeviceService>();

            var display = DeviceDisplay.MainDisplayInfo;
            deviceParam.ScreenWidth = display.Width;
            deviceParam.ScreenHeight = display.Height;
            deviceParam.ScreenDensity = display.Density;
            deviceParam.ScreenOrientation = display.Orientation.ToString();
            deviceParam.AppVer = AppInfo.VersionString;
            deviceParam.IdDevice = DependencyService.Get<IDeviceService>().GetId();
            deviceParam.isPasscode = FormsDevice.Device.HasPasscode;
            SecureStorage.SetAsync(SECURESTORAGE.TokenId, FormsDevice.Device.PushToken).Wait();
            deviceParam.IsPushNotification = true;
            DeviceID.IsTestFlight = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CANVASS_TEST_BUILD"));
        }
    }
}
