using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Managers;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.ViewModels.Cards.Details;

/// <summary>
/// One card and what can be done with it: its limits (a credit card's expenses and limit),
/// its use abroad, a new card or PIN; each action only where the card allows it.
/// </summary>
public class CardDetailViewModel : BaseViewModel
{
    public CardDetailViewModel(ICardManager cardManager, INewCardAndPinManager newCardAndPinManager)
    {
        CardManager = cardManager;
        LimitsCommand = new AsyncRelayCommand(() => Go(CardManager.SelectedCard is CreditCardInfoModel ? "CreditCardLimitsPage" : "CardLimitsPage"), () => CardManager.SelectedCard?.IsLimitModifiable == true);
        ExpensesStatesCommand = new AsyncRelayCommand(() => Go("CreditCardStatementsPage"), () => HasExpenseStates && CardManager.SelectedCard is CreditCardInfoModel { IsCreditCardStatementAvailable: true });
        InternationalUseCommand = new AsyncRelayCommand(() => Go("CardInternationalUsePage"), () => CardManager.IsInternationalUseEnabled || CardManager.SelectedCard is CreditCardInfoModel);
        ReplaceCardCommand = new AsyncRelayCommand(() => Start(newCardAndPinManager, "CardReplacementReasonPage"), () => CardManager.SelectedCard?.IsRenewalCardEnabled == true);
        RequestNewPinCommand = new AsyncRelayCommand(() => Start(newCardAndPinManager, "RequestNewPinPage"), () => CardManager.SelectedCard?.IsRenewalPinEnabled == true);
    }

    public ICardManager CardManager { get; }

    /// <summary>
    /// The card's statements of expenses can be consulted.
    /// </summary>
    public bool HasExpenseStates { get; set; }

    public IAsyncRelayCommand LimitsCommand { get; }
    public IAsyncRelayCommand ExpensesStatesCommand { get; }
    public IAsyncRelayCommand InternationalUseCommand { get; }
    public IAsyncRelayCommand ReplaceCardCommand { get; }
    public IAsyncRelayCommand RequestNewPinCommand { get; }

    private Task Go(string route) => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(route));

    /// <summary>
    /// A replacement or PIN request starts afresh for the card shown.
    /// </summary>
    private Task Start(INewCardAndPinManager manager, string route)
    {
        manager.Reset();
        manager.Card = CardManager.SelectedCard;
        manager.Account = CardManager.SelectedCard?.BankAccount;
        return Go(route);
    }
}
