/*
 * Holds an observable consent list, a selected consent and an awaitable Init.
 */
using ZalriFen.Frontend.Shared.Modules.Consents.Models;

namespace MobileApp.Shared.Managers;

public interface IConsentManager
    : IManager
{
    ObservableCollection<ConsentInfoModel> Consents { get; set; }
    ConsentInfoModel SelectedConsent { get; set; }
    Task Init();
}
