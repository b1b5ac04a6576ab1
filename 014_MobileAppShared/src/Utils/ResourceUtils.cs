namespace MobileApp.Shared.Utils;

/// <summary>
/// Looks up the app's shared resources (colours, converters) in the application's dictionaries,
/// the merged themes included.
/// </summary>
public static class ResourceUtils
{
    /// <summary>
    /// The theme dictionaries found last; ThemeManager clears them when it swaps themes.
    /// </summary>
    public static ResourceDictionary MobileTheme { get; set; }

    public static ResourceDictionary MobileProTheme { get; set; }

    public static T GetSharedResource<T>(string key) where T : class
    {
        var resources = Application.Current?.Resources;
        return resources != null && resources.TryGetValue(key, out var value) ? value as T : null;
    }

    public static Color GetSharedResourceColor(string key)
    {
        var resources = Application.Current?.Resources;
        return resources != null && resources.TryGetValue(key, out var value) && value is Color color ? color : null;
    }
}
