using QuaroNo.Interfaces;

namespace MobileApp.Shared.Services;

/// <summary>
/// The app's source of texts, as the card manager is handed it; the texts themselves are read
/// through AppResources.
/// </summary>
public class LocalizationService : ILocalizationService
{
}
