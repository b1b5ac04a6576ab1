using Android.Content.Res;
using AndroidX.Core.View;
using Color = Android.Graphics.Color;
using Window = Android.Views.Window;

namespace MobileApp.App.Platforms.Android.Extensions;

/// <summary>
/// Edge-to-edge layout for Android windows.
/// </summary>
public static class ActivityExtensions
{
    public static readonly Color DefaultLightScrim = Color.Argb(0xe6, 0xff, 0xff, 0xff);
    public static readonly Color DefaultDarkScrim = Color.Argb(0x80, 0x1b, 0x1b, 0x1b);

    /// <summary>
    /// Lays the window's content out behind its status and navigation bars, with the bars' colors and icon
    /// appearance taken from their styles.
    /// </summary>
    public static void EnableEdgeToEdge(Window window, Resources resources, SystemBarStyle statusBarStyle,
        SystemBarStyle navigationBarStyle)
    {
        bool statusBarIsDark = statusBarStyle.DetectDarkMode(resources);
        bool navigationBarIsDark = navigationBarStyle.DetectDarkMode(resources);

        WindowCompat.SetDecorFitsSystemWindows(window, false);
        window.SetStatusBarColor(statusBarStyle.GetScrim(statusBarIsDark));
        window.SetNavigationBarColor(navigationBarStyle.GetScrimWithEnforcedContrast(navigationBarIsDark));

        // Dark bars get light icons and light bars dark icons.
        WindowInsetsControllerCompat controller = WindowCompat.GetInsetsController(window, window.DecorView);
        controller.AppearanceLightStatusBars = !statusBarIsDark;
        controller.AppearanceLightNavigationBars = !navigationBarIsDark;
    }
}
