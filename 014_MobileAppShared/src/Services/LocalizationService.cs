using MobileApp.Shared.Localization;
using QuaroNo.Interfaces;

namespace MobileApp.Shared.Services;

/// <summary>
/// The app's texts (AppResources) in the current culture.
/// </summary>
public class LocalizationService : ILocalizationService
{
    public string GetString(string key)
    {
        return AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
    }
}
