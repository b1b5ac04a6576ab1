using Xamarin.Forms;

// The head's platform hooks, each registered for the hook interface the engine asks DependencyService for
// (App.RegisterPlatformHooks registers the portable ones only where the platform registered none).
[assembly: Dependency(typeof(MobileApp.Droid.Hook.DeviceHook))]
[assembly: Dependency(typeof(MobileApp.Droid.Hook.ARHook))]
[assembly: Dependency(typeof(MobileApp.Droid.Hook.DeviceLocationHook))]
[assembly: Dependency(typeof(MobileApp.Droid.Hook.DeviceMediaPickerHook))]
[assembly: Dependency(typeof(MobileApp.Droid.Hook.DeviceEmailSendingHook))]
[assembly: Dependency(typeof(MobileApp.Droid.Hook.NotificationHook))]
[assembly: Dependency(typeof(MobileApp.Droid.Hook.BeaconHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.FileSystemHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.ImageHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.ProgressDialogHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.AudioHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.LocalizerHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.SettingsAccessHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.TrackerHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.PageHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.KeyboardHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.DeviceOrientationHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.CookieStoreHook))]
[assembly: Dependency(typeof(Telmerix.Hooks.SpeechTextHook))]
