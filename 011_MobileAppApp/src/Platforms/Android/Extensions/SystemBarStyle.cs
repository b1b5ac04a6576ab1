using Android.Content.Res;
using Color = Android.Graphics.Color;

namespace MobileApp.App.Platforms.Android.Extensions;

/// <summary>
/// The look of one system bar in an edge-to-edge window: its scrims for light and dark content, the night mode it is
/// fixed to (<see cref="UiMode.NightUndefined"/> when it follows the content), and how the content is told dark.
/// </summary>
public class SystemBarStyle
{
    private readonly Color _lightScrim;
    private readonly Color _darkScrim;

    public SystemBarStyle(Color lightScrim, Color darkScrim, UiMode nightMode, Func<Resources, bool> detectDarkMode)
    {
        _lightScrim = lightScrim;
        _darkScrim = darkScrim;
        NightMode = nightMode;
        DetectDarkMode = detectDarkMode;
    }

    public UiMode NightMode { get; }

    public Func<Resources, bool> DetectDarkMode { get; }

    /// <summary>
    /// A style that follows the system's night mode.
    /// </summary>
    public static SystemBarStyle Auto(Color lightScrim, Color darkScrim) =>
        new(lightScrim, darkScrim, UiMode.NightUndefined,
            resources => (resources.Configuration!.UiMode & UiMode.NightMask) == UiMode.NightYes);

    public Color GetScrim(bool isDark) => isDark ? _darkScrim : _lightScrim;

    /// <summary>
    /// The bar is left transparent when the style follows the content, so the system keeps its contrast.
    /// </summary>
    public Color GetScrimWithEnforcedContrast(bool isDark) =>
        NightMode == UiMode.NightUndefined ? Color.Transparent : GetScrim(isDark);
}
