/*
 * Declares card state: a card list of IListItem entries, the selected card and its account, a
 * balance inquiry, and accessibility description strings. It also exposes an awaitable Init and an
 * event raised for fetched realtime credit card info, with a matching fetching flag.
 */
using CommunityToolkit.Mvvm.Input;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Managers;

public interface ICardManager
    : IManager
{
    bool Initialized { get; set; }
    ObservableCollection<IListItem> Cards { get; set; }
    CardInfoModel SelectedCard { get; set; }
    BankAccountModel SelectedCardAccount { get; set; }
    EwlBalanceInquiryModel BalanceInquiry { get; set; }
    string AccessibilitySelectedCardDescription { get; set; }
    string AccessibilityExpensesDescription { get; set; }
    bool IsFetchingCreditCardRealtimeInfo { get; set; }

    bool IsRenewalCardOrPinEnabled { get; }
    bool IsInternationalUseEnabled { get; }

    public event Events.CreditCardRealtimeInfoFetchedEventHandler CreditCardRealtimeInfoFetched;

    /// <summary>
    /// The command takes an OfficeInfoModel as its parameter.
    /// </summary>
    public IAsyncRelayCommand<OfficeInfoModel> GoToOfficeCommand { get; }

    Task Init();
}
