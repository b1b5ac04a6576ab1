/*
 * Steps of two card flows, replacing a card and asking for a new one. Every step reads and writes
 * one shared INewCardAndPinManager, which carries the reason, the risk flag, the card, the account
 * and the costs from step to step. Replacement runs from the reason to the risk question, then to
 * the at-risk page when misuse is possible, and then to ReplaceCardPage. A new card runs from type
 * selection to account selection, then to the credit info page or the debit request, with
 * NewCardUnavailablePage when the bank does not allow a new card. The shared base supplies
 * navigation, the card stop call and the jump to an office.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Services;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.ViewModels.Cards.NewCard;

/// <summary>
/// The steps of replacing a card and of asking for a new one, over the new card and PIN manager.
/// </summary>
public abstract class NewCardStepViewModel(INewCardAndPinManager newCardAndPinManager) : BaseViewModel
{
    /// <summary>
    /// This one manager is shared by every step, so a value written by one step is what the next
    /// step reads.
    /// </summary>
    public INewCardAndPinManager NewCardAndPinManager { get; } = newCardAndPinManager;

    /// <summary>
    /// Every forward route change in these steps goes through ExecuteBlockingAsync via this helper.
    /// </summary>
    protected Task Go(string route) => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(route));

    /// <summary>
    /// Calls the card stop service (blocking a lost or stolen card).
    /// </summary>
    protected async Task CallCardStop()
    {
        try
        {
            // The dialer opens with the card stop number from the resources, and any exception
            // from it goes to HandleException.
            PhoneDialer.Default.Open(AppResources.card_detail_action_card_stop_number);
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        // Awaiting a completed task keeps the method's async Task shape, so it can back an
        // AsyncRelayCommand.
        await Task.CompletedTask;
    }

    protected Task GoToOffice(OfficeInfoModel office, IOfficeManager officeManager)
    {
        // A null office does nothing. Otherwise the office is stored in the office manager before
        // OfficeDetailPage opens.
        if (office == null)
        {
            return Task.CompletedTask;
        }

        officeManager.Office = office;
        return Go("OfficeDetailPage");
    }
}

/// <summary>
/// Why the card is replaced: lost, stolen or broken; a lost or stolen card asks whether it may be misused.
/// </summary>
public class CardReplacementReasonViewModel : NewCardStepViewModel
{
    private CardRenewalReason? _renewalReason;

    public CardReplacementReasonViewModel(INewCardAndPinManager newCardAndPinManager) : base(newCardAndPinManager)
    {
        SetRenewalReasonCommand = new RelayCommand<string>(reason =>
        {
            // Enum.Parse needs the view's string to be an exact, case-sensitive member name, and
            // throws ArgumentException for anything else.
            RenewalReason = Enum.Parse<CardRenewalReason>(reason);
            NextCommand.NotifyCanExecuteChanged();
        });
        NextCommand = new AsyncRelayCommand(() =>
        {
            // The null-forgiving read is sound because CanExecute requires a reason.
            // CardRenewalWithRisk is reset so that a risk answer from an earlier pass does not
            // carry over into a Broken replacement, which skips the risk page.
            NewCardAndPinManager.CardRenewalReason = RenewalReason!.Value;
            NewCardAndPinManager.CardRenewalWithRisk = false;
            return Go(RenewalReason == CardRenewalReason.Broken ? "ReplaceCardPage" : "CardReplacementRiskAssessmentPage");
        }, () => RenewalReason != null);
    }

    public CardRenewalReason? RenewalReason
    {
        get => _renewalReason;
        private set => SetProperty(ref _renewalReason, value);
    }

    public IRelayCommand<string> SetRenewalReasonCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // The choice is cleared on every appearance, which keeps Next disabled until a reason is
        // picked again.
        RenewalReason = null;
        NextCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }
}

/// <summary>
/// Whether the lost or stolen card may be misused; then the card must be stopped first.
/// </summary>
public class CardReplacementRiskAssessmentViewModel : NewCardStepViewModel
{
    private bool? _isAtRisk;

    public CardReplacementRiskAssessmentViewModel(INewCardAndPinManager newCardAndPinManager) : base(newCardAndPinManager)
    {
        SetRiskCommand = new RelayCommand(() => IsAtRisk = true);
        UnsetRiskCommand = new RelayCommand(() => IsAtRisk = false);
        NextCommand = new AsyncRelayCommand(() =>
        {
            NewCardAndPinManager.CardRenewalWithRisk = IsAtRisk == true;
            // Possible misuse is stored in the manager and leads to the stop page; no risk goes
            // straight to the replacement.
            return Go(IsAtRisk == true ? "CardAtRiskPage" : "ReplaceCardPage");
        }, () => IsAtRisk != null);
    }

    public bool? IsAtRisk
    {
        get => _isAtRisk;
        // The setter re-evaluates Next even when the value is unchanged, so each of the three risk
        // commands keeps CanExecute current.
        private set
        {
            SetProperty(ref _isAtRisk, value);
            NextCommand.NotifyCanExecuteChanged();
        }
    }

    public IRelayCommand SetRiskCommand { get; }
    public IRelayCommand UnsetRiskCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override Task OnAppearingAsync()
    {
        IsAtRisk = null;
        return Task.CompletedTask;
    }
}

/// <summary>
/// A card that may be misused must be stopped by phone; a debit card can then be replaced here, a
/// credit card only through the card company.
/// </summary>
public class CardAtRiskViewModel : NewCardStepViewModel
{
    public CardAtRiskViewModel(INewCardAndPinManager newCardAndPinManager) : base(newCardAndPinManager)
    {
        CallCardStopCommand = new AsyncRelayCommand(CallCardStop);
        // Next always leads to ReplaceCardPage, whatever type the card is.
        NextCommand = new AsyncRelayCommand(() => Go("ReplaceCardPage"));
        CloseCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            // The stack is cleared down to the card detail page before popping one level, which
            // ends the flow on the card.
            Utils.NavigationUtils.ClearNavigationStack(typeof(Views.Phone.Cards.Details.CardDetailPage));
            await Shell.Current.GoToAsync("..");
        }));
    }

    public string Title => AppResources.card_at_risk;

    /// <summary>
    /// The text is null for a debit card, so the view has no credit replacement text to show.
    /// </summary>
    public string CreditReplacementInfo => NewCardAndPinManager.CardIsCredit ? AppResources.card_stolen_card_stop_credit : null;

    public IAsyncRelayCommand CallCardStopCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }
}

/// <summary>
/// The replacement card: where it goes (the customer's address or the office), what it costs, asked
/// after a confirmation and signed.
/// </summary>
public class ReplaceCardViewModel : NewCardStepViewModel
{
    public ReplaceCardViewModel(INewCardAndPinManager newCardAndPinManager) : base(newCardAndPinManager)
    {
        // Only after the user confirms in the bottom sheet, which shows Info, is the replacement
        // requested. Any exception from the request goes to HandleException.
        ReplaceCardCommand = new RelayCommand(() => RequestBottomSheetConfirmation(AppResources.card_replace_card, Info, async () => await ExecuteBlockingAsync(async () =>
        {
            try
            {
                await NewCardAndPinManager.RequestCardReplacement();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }), confirmText: AppResources.card_detail_action_replace_card));
    }

    /// <summary>
    /// The base confirmation interaction is exposed under a page-specific name.
    /// </summary>
    public IInteraction OpenReplaceCardConfirmationInteraction => OpenConfirmationInteraction;

    public string Title => AppResources.card_replace_card;

    public OfficeInfoModel Office => NewCardAndPinManager.MyOffice;

    /// <summary>
    /// What the replacement costs (deducted from the account) or that it is free.
    /// </summary>
    public string Info => NewCardAndPinManager.Card?.CostsRenewalCard > 0
        ? string.Format(AppResources.card_replace_card_cost_auto_deduction, UtilFormatting.FormatAmount(NewCardAndPinManager.Card.CostsRenewalCard, "EUR"))
        : AppResources.card_replacement_info;

    public IRelayCommand ReplaceCardCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            // If InitCustomer throws, InitMyOffice is skipped. Office and Info are raised either
            // way.
            await NewCardAndPinManager.InitCustomer();
            await NewCardAndPinManager.InitMyOffice();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        OnPropertyChanged(nameof(Office));
        OnPropertyChanged(nameof(Info));
    }
}

/// <summary>
/// Which card to ask for: a debit or a credit card, each only where the bank allows a new one.
/// </summary>
public class NewCardTypeSelectionViewModel : NewCardStepViewModel
{
    private readonly ICardService _cardService;
    private bool _isDebetCardSelected;
    private bool _isCreditCardSelected;
    private bool _isNewDebetCardAllowed;
    private bool _isNewCreditCardAllowed;

    public NewCardTypeSelectionViewModel(INewCardAndPinManager newCardAndPinManager, ICardService cardService) : base(newCardAndPinManager)
    {
        _cardService = cardService;
        // The parameter is ignored, and each command is enabled only while the bank allows that
        // card type.
        SelectDebetCardCommand = new RelayCommand<object>(_ => Select(debet: true), _ => IsNewDebetCardAllowed);
        SelectCreditCardCommand = new RelayCommand<object>(_ => Select(debet: false), _ => IsNewCreditCardAllowed);
        NextCommand = new AsyncRelayCommand(Next, () => IsDebetCardSelected || IsCreditCardSelected);
    }

    public bool IsDebetCardSelected { get => _isDebetCardSelected; private set => SetProperty(ref _isDebetCardSelected, value); }
    public bool IsCreditCardSelected { get => _isCreditCardSelected; private set => SetProperty(ref _isCreditCardSelected, value); }
    public bool IsNewDebetCardAllowed { get => _isNewDebetCardAllowed; private set => SetProperty(ref _isNewDebetCardAllowed, value); }
    public bool IsNewCreditCardAllowed { get => _isNewCreditCardAllowed; private set => SetProperty(ref _isNewCreditCardAllowed, value); }

    public IRelayCommand<object> SelectDebetCardCommand { get; }
    public IRelayCommand<object> SelectCreditCardCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // Both selections are cleared on every appearance. A null config gives false for both
        // allowed flags. If the call throws, the allowed flags keep their earlier values.
        IsDebetCardSelected = IsCreditCardSelected = false;
        try
        {
            var config = await _cardService.GetConfigNewCard();
            IsNewDebetCardAllowed = config?.IsNewDebetCardAllowed == true;
            IsNewCreditCardAllowed = config?.IsNewCreditCardAllowed == true;
            NewCardAndPinManager.CreditCentralUrl = config?.CreditCentralUrl;
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        // The allowed flags changed without the commands noticing, so all three are re-evaluated.
        SelectDebetCardCommand.NotifyCanExecuteChanged();
        SelectCreditCardCommand.NotifyCanExecuteChanged();
        NextCommand.NotifyCanExecuteChanged();
    }

    private void Select(bool debet)
    {
        // The two selections exclude each other, so picking one type always clears the other.
        IsDebetCardSelected = debet;
        IsCreditCardSelected = !debet;
        NextCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// The account of the new card is chosen next; without a new card allowed the office is the way.
    /// </summary>
    private Task Next()
    {
        // The manager's card is replaced by an empty model of the chosen type. Credit goes to
        // account selection only while credit cards are allowed, and debit likewise; otherwise the
        // route is NewCardUnavailablePage.
        NewCardAndPinManager.Card = IsCreditCardSelected ? new CreditCardInfoModel() : new DebitCardInfoModel();
        return Go(IsCreditCardSelected ? (IsNewCreditCardAllowed ? "NewCardAccountSelectionPage" : "NewCardUnavailablePage")
            : IsNewDebetCardAllowed ? "NewCardAccountSelectionPage" : "NewCardUnavailablePage");
    }
}

/// <summary>
/// The account the new card is for; its cost follows from the cards the account already has.
/// </summary>
public class NewCardAccountSelectionViewModel : NewCardStepViewModel
{
    private readonly ICardService _cardService;
    private IListItem _selectedAccount;

    public NewCardAccountSelectionViewModel(INewCardAndPinManager newCardAndPinManager, ICardService cardService) : base(newCardAndPinManager)
    {
        _cardService = cardService;
        ConfirmSelectedAccountCommand = new AsyncRelayCommand(Confirm);
    }

    public IListItem SelectedAccount
    {
        get => _selectedAccount;
        set => SetProperty(ref _selectedAccount, value);
    }

    public IAsyncRelayCommand ConfirmSelectedAccountCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // The earlier choice is cleared and the accounts are loaded into the manager. A failure
        // goes to HandleException.
        SelectedAccount = null;
        try
        {
            await NewCardAndPinManager.InitAccounts();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    private async Task Confirm()
    {
        // The selection may be a bare account or a selectable wrapper around one. Anything else
        // yields null, and then nothing happens.
        var account = SelectedAccount switch
        {
            BankAccountModel model => model,
            Models.Common.SelectableListItem<BankAccountModel> item => item.Item,
            _ => null
        };
        if (account == null)
        {
            return;
        }

        NewCardAndPinManager.Account = account;
        var credit = NewCardAndPinManager.CardIsCredit;
        // A null card list is treated as empty. The count is of cards of the same kind as the new
        // one, since the is-test binds tighter than ==. With two debit cards and one credit card,
        // a new credit card counts 1 and a new debit card counts 2.
        var cards = await _cardService.GetCards(account.BankAccountNumberIban) ?? [];
        NewCardAndPinManager.UpdateCardCost(credit, cards.Count(card => card is CreditCardInfoModel == credit));
        // A credit card continues to its info page, and a debit card goes straight to the request
        // page.
        await Go(credit ? "NewCreditCardInfoPage" : "RequestNewCardPage");
    }
}

/// <summary>
/// The new debit card: to whom and where it is sent, what it costs; asked after a confirmation and signed.
/// </summary>
public class RequestNewCardViewModel : NewCardStepViewModel
{
    public RequestNewCardViewModel(INewCardAndPinManager newCardAndPinManager) : base(newCardAndPinManager)
    {
        RequestCardCommand = new RelayCommand(() => RequestBottomSheetConfirmation(AppResources.card_request_new_card, Info, async () => await ExecuteBlockingAsync(async () =>
        {
            try
            {
                await NewCardAndPinManager.RequestNewCard();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }), confirmText: AppResources.card_detail_action_request_new_card));
    }

    public IInteraction OpenNewCardConfirmationInteraction => OpenConfirmationInteraction;

    /// <summary>
    /// The card is called free when free cards remain or its cost is zero; otherwise the cost is
    /// formatted in euros.
    /// </summary>
    public string Info => NewCardAndPinManager.HasFreeCardsRemaining || NewCardAndPinManager.CostsNewCard == 0
        ? AppResources.card_new_card_free_of_charge
        : string.Format(AppResources.card_new_card_cost_auto_deduction, UtilFormatting.FormatAmount(NewCardAndPinManager.CostsNewCard, "EUR"));

    public IRelayCommand RequestCardCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            await NewCardAndPinManager.InitCustomer();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        // Info is raised even when InitCustomer failed, so it reflects whatever the manager now
        // holds.
        OnPropertyChanged(nameof(Info));
    }
}

/// <summary>
/// A new card cannot be asked here: the office (or the card stop for a lost card) helps.
/// </summary>
public class NewCardUnavailableViewModel : NewCardStepViewModel
{
    public NewCardUnavailableViewModel(INewCardAndPinManager newCardAndPinManager, IOfficeManager officeManager) : base(newCardAndPinManager)
    {
        // Before InitMyOffice has filled the office, Office is null and GoToOffice does nothing.
        GoToOfficeCommand = new AsyncRelayCommand(() => GoToOffice(Office, officeManager));
        CancelCommand = new AsyncRelayCommand(() => Go(".."));
    }

    public OfficeInfoModel Office => NewCardAndPinManager.MyOffice;

    public IAsyncRelayCommand GoToOfficeCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            await NewCardAndPinManager.InitMyOffice();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        OnPropertyChanged(nameof(Office));
    }
}

/// <summary>
/// A new card for an older debit card type is asked at the office (or the card stopped by phone).
/// </summary>
public class MaestroNewCardViewModel : NewCardStepViewModel
{
    public MaestroNewCardViewModel(INewCardAndPinManager newCardAndPinManager, IOfficeManager officeManager) : base(newCardAndPinManager)
    {
        GoToMyOfficeCommand = new AsyncRelayCommand(() => GoToOffice(MyOffice, officeManager));
        CallCardStopCommand = new AsyncRelayCommand(CallCardStop);
    }

    public OfficeInfoModel MyOffice => NewCardAndPinManager.MyOffice;

    /// <summary>
    /// The text is null while there is no office; otherwise it is the office label followed by the
    /// office name.
    /// </summary>
    public string MyOfficeAutomationText => MyOffice == null ? null : $"{AppResources.card_detail_action_office}, {MyOffice.Name}";

    public IAsyncRelayCommand GoToMyOfficeCommand { get; }
    public IAsyncRelayCommand CallCardStopCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        try
        {
            await NewCardAndPinManager.InitMyOffice();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        // Both properties are raised after loading, even on failure, because they only read the
        // manager.
        OnPropertyChanged(nameof(MyOffice));
        OnPropertyChanged(nameof(MyOfficeAutomationText));
    }
}
