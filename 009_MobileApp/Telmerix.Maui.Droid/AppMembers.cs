using MobileApp.Platforms.Android;

namespace MobileApp
{
    /// <summary>
    /// The members of the engine's App that the Android head calls (MainActivity, WindowInsetsListener) and the
    /// MAUI App does not hold.
    /// </summary>
    public static class AppAndroidMembers
    {
        extension(App)
        {
            /// <summary>
            /// The theme the device's system asks for (light or dark).
            /// </summary>
            public static Microsoft.Maui.ApplicationModel.AppTheme DeviceSystemTheme => Microsoft.Maui.Controls.Application.Current?.PlatformAppTheme ?? Microsoft.Maui.ApplicationModel.AppTheme.Unspecified;

            /// <summary>
            /// The second back press on the root page: the activity finishes, which ends the app.
            /// </summary>
            public static void CloseApp() => MainActivity.Instance?.Finish();
        }
    }
}

namespace MobileApp.PlatformsHooks.Events
{
    /// <summary>
    /// The device types of a push registration (RegisterEventArgs.DeviceType), as the push server numbers them.
    /// </summary>
    public static class RegisterType
    {
        public const int Firebase = 2;
    }
}
