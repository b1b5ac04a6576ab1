using System;
using System.Collections.Generic;
using System.IO;
using MobileApp;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using Telmerix.Hooks;
using Xamarin.Forms;

namespace Telmerix
{
    public static class Program
    {
        public static void Main()
        {
            FormsDevice.Device.Init("Telmerix");
            Prepare();
            FormsDevice.Screen.Run(new App(), Console.In, Console.Out);
        }

        /// <summary>
        /// The phone's part before the App starts: the platform hooks, and another customer's module when
        /// TELMERIX_DEMO_APP names its app: the engine's demo mode with that app, as its demo page picks it.
        /// </summary>
        public static void Prepare()
        {
            RegisterPlatformHooks();
            if (int.TryParse(Environment.GetEnvironmentVariable("TELMERIX_DEMO_APP"), out int demoApplicationId))
            {
                Settings.IsDemo = true;
                Settings.IsAccountApp = false;
                Settings.DemoApplicationId = demoApplicationId;
                Settings.DataContentVersion = null;
            }
        }

        /// <summary>
        /// What the Android head registers with [assembly: Dependency] before it loads the App: one implementation
        /// of each platform hook on this device. The device's address list for the map geocoder is the one beside
        /// the program unless FORMSDEVICE_ADDRESSES names another.
        /// </summary>
        static void RegisterPlatformHooks()
        {
            if (Environment.GetEnvironmentVariable("FORMSDEVICE_ADDRESSES") == null)
            {
                Environment.SetEnvironmentVariable("FORMSDEVICE_ADDRESSES", Path.Combine(AppContext.BaseDirectory, "addresses.txt"));
            }

            DependencyService.Register<IDeviceHook, DeviceHook>();
            DependencyService.Register<IFileSystemHook, FileSystemHook>();
            DependencyService.Register<IProgressDialogHook, ProgressDialogHook>();
            DependencyService.Register<INotificationHook, NotificationHook>();
            DependencyService.Register<IImageHook, ImageHook>();
            DependencyService.Register<ILocalizerHook, LocalizerHook>();
            DependencyService.Register<ISettingsAccessHook, SettingsAccessHook>();
            DependencyService.Register<ITrackerHook, TrackerHook>();
            DependencyService.Register<IPageHook, PageHook>();
            DependencyService.Register<IKeyboardHook, KeyboardHook>();
            DependencyService.Register<IDeviceOrientationHook, DeviceOrientationHook>();
            DependencyService.Register<ICookieStoreHook, CookieStoreHook>();
            DependencyService.Register<ISpeechTextHook, SpeechTextHook>();
            DependencyService.Register<MobileApp.PlatformsHooks.IAudioHook, AudioHook>();
            DependencyService.Register<IBeaconHook, BeaconHook>();
            DependencyService.Register<IARHook, ARHook>();
            DependencyService.Register<MobileApp.IDeviceLocationHook, DeviceLocationHook>();
            DependencyService.Register<MobileApp.IDeviceMediaPickerHook, DeviceMediaPickerHook>();
            DependencyService.Register<MobileApp.IDeviceEmailSendingHook, DeviceEmailSendingHook>();
            FormsDevice.Device.PushReceived -= Push;
            FormsDevice.Device.PushReceived += Push;
        }

        /// <summary>
        /// A push reaching the device goes to the notification hook as the head's Firebase messaging service hands it on.
        /// </summary>
        static void Push(IDictionary<string, string> data) => ((NotificationHook)DependencyService.Get<INotificationHook>()).OnPush(data);
    }
}
