using System.Globalization;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Login;
using DrameLix.Util;

namespace MobileApp.Shared.Utils;

/// <summary>
/// The app's language: Dutch or French (Belgium). The choice is kept in the preferences; without
/// one the device language decides, and anything but French gives Dutch.
/// </summary>
public static class LanguageUtils
{
    public const string DutchCultureName = "nl-BE";
    public const string FrenchCultureName = "fr-BE";

    public static List<Language> GetSupportedLanguages()
    {
        return [new Language(new CultureInfo(DutchCultureName)), new Language(new CultureInfo(FrenchCultureName))];
    }

    public static Task<CultureInfo> GetCulture()
    {
        var saved = PreferencesUtils.GetString(AppConstants.LANGUAGE);
        var name = !string.IsNullOrEmpty(saved) ? saved : CultureInfo.CurrentUICulture.Name;

        return Task.FromResult(ToSupportedCulture(name));
    }

    public static Task SetCulture(CultureInfo culture)
    {
        var supported = ToSupportedCulture(culture?.Name);

        PreferencesUtils.Set(AppConstants.LANGUAGE, supported.Name);
        AppResources.Culture = supported;
        // The {Translate} texts follow the resource manager's culture.
        LocalizationResourceManager.Maui.LocalizationResourceManager.Current.CurrentCulture = supported;
        CultureInfo.CurrentCulture = supported;
        CultureInfo.CurrentUICulture = supported;
        CultureInfo.DefaultThreadCurrentCulture = supported;
        CultureInfo.DefaultThreadCurrentUICulture = supported;

        return Task.CompletedTask;
    }

    /// <summary>
    /// "fr", "fr-FR" or "fr-BE" give fr-BE; any other name, or none, gives nl-BE.
    /// </summary>
    public static CultureInfo ToSupportedCulture(string cultureName)
    {
        var isFrench = !string.IsNullOrEmpty(cultureName) && cultureName.StartsWith("fr", StringComparison.OrdinalIgnoreCase);
        return new CultureInfo(isFrench ? FrenchCultureName : DutchCultureName);
    }
}
