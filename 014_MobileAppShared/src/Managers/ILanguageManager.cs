/*
 * Holds the supported languages, the active one and a multi-language flag. Init takes a bool
 * argument named like the IsMultiLanguageEnabled property.
 */
using MobileApp.Shared.Models.Login;

namespace MobileApp.Shared.Managers;

public interface ILanguageManager
    : IManager
{
    bool IsMultiLanguageEnabled { get; set; }
    ObservableCollection<Language> SupportedLanguages { get; set; }
    Language ActiveLanguage { get; set; }

    Task Init(bool isMultiLanguageEnabled);
}
