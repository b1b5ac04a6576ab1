using System;
using MobileApp;
using MobileApp.PlatformsHooks;
using Microsoft.Maui.Controls;
using TelmerixMaui.Hooks;

namespace TelmerixMaui
{
    public static class Program
    {
        public static void Main()
        {
            MauiDevice.Device.Init("TelmerixMaui");
            Prepare();
            MauiDevice.Screen.Run(MauiProgram.CreateMauiApp(), Console.In, Console.Out);
        }

        /// <summary>
        /// The phone's part before the app starts: the platform hooks, and another customer's module when
        /// TELMERIX_DEMO_APP names its app: the engine's demo mode with that app, as its demo page picks it.
        /// </summary>
        public static void Prepare()
        {
            RegisterPlatformHooks();
            if (int.TryParse(Environment.GetEnvironmentVariable("TELMERIX_DEMO_APP"), out int demoApplicationId))
            {
                MobileApp.Logic.Settings.IsDemo = true;
                MobileApp.Logic.Settings.IsAccountApp = false;
                MobileApp.Logic.Settings.DemoApplicationId = demoApplicationId;
                MobileApp.Logic.Settings.DataContentVersion = null;
            }
        }

        /// <summary>
        /// What the Android head (Platforms/Android/Hooks) gives the app before it starts: one implementation of each
        /// platform hook the pages call, on this device. The device's address list for the map geocoder is the
        /// Xamarin.Forms host's, beside the program, unless FORMSDEVICE_ADDRESSES names another.
        /// </summary>
        public static void RegisterPlatformHooks()
        {
            if (Environment.GetEnvironmentVariable("FORMSDEVICE_ADDRESSES") == null)
            {
                Environment.SetEnvironmentVariable("FORMSDEVICE_ADDRESSES", System.IO.Path.Combine(AppContext.BaseDirectory, "addresses.txt"));
            }

            DependencyService.Register<IDeviceHook, DeviceHook>();
            DependencyService.Register<IFileSystemHook, Telmerix.Hooks.FileSystemHook>();
            DependencyService.Register<IImageHook, Telmerix.Hooks.ImageHook>();
            DependencyService.Register<INotificationHook, Telmerix.Hooks.NotificationHook>();
            DependencyService.Register<IAudioHook, Telmerix.Hooks.AudioHook>();
            DependencyService.Register<IDeviceMediaPickerHook, Telmerix.Hooks.DeviceMediaPickerHook>();
            DependencyService.Register<IDeviceEmailSendingHook, Telmerix.Hooks.DeviceEmailSendingHook>();
            DependencyService.Register<ILocalizerHook, Telmerix.Hooks.LocalizerHook>();
            DependencyService.Register<ISettingsAccessHook, Telmerix.Hooks.SettingsAccessHook>();
            DependencyService.Register<ITrackerHook, Telmerix.Hooks.TrackerHook>();
            DependencyService.Register<IKeyboardHook, Telmerix.Hooks.KeyboardHook>();
            DependencyService.Register<ICookieStoreHook, Telmerix.Hooks.CookieStoreHook>();
            DependencyService.Register<ISpeechTextHook, Telmerix.Hooks.SpeechTextHook>();

            // The device's push token goes to the app, as the Android head's hook hands it Firebase's.
            var notificationHook = (Telmerix.Hooks.NotificationHook)DependencyService.Get<INotificationHook>();
            notificationHook.Registered -= App.OnNotificationRegistered;
            notificationHook.Registered += App.OnNotificationRegistered;

            // A push reaching the device goes to the notification hook as the head's Firebase messaging service hands it on.
            MauiDevice.Device.PushReceived += data => (DependencyService.Get<INotificationHook>() as Telmerix.Hooks.NotificationHook)?.OnPush(data);
        }
    }
}
