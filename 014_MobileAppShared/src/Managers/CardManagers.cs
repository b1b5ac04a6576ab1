/*
 * Keeps the user's card list and the picked card for the card pages, and runs a limit change for a
 * credit card. CardManager.Init loads the cards. Setting SelectedCard runs OnSelectedCardChanged,
 * which clears what belonged to the previous pick and, for a credit card, starts
 * FetchCreditCardRealtimeInfo without waiting for it. That fetch writes its answer only if the
 * same card is still picked, and only then raises CreditCardRealtimeInfoFetched.
 * CreditCardLimitManager must be started with StartLimitChange, which resets it and loads the
 * bank's bounds that IsActivationPeriodValid later checks the chosen period against.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Events;
using MobileApp.Shared.Services;
using DrameLix.Extensions;
using DrameLix.Util;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// The user's cards and the card picked; a credit card's real-time balance arrives after
/// the pick and is announced by CreditCardRealtimeInfoFetched.
/// </summary>
public partial class CardManager : ObservableObject, ICardManager
{
    private readonly ICardService _cardService;
    /// <summary>
    /// Receives the office picked through GoToOfficeCommand, before the office detail page is
    /// opened.
    /// </summary>
    private readonly IOfficeManager _officeManager;

    public CardManager(ICardService cardService, IOfficeManager officeManager)
    {
        _cardService = cardService;
        _officeManager = officeManager;
        GoToOfficeCommand = new AsyncRelayCommand<OfficeInfoModel>(GoToOffice);
    }

    public event CreditCardRealtimeInfoFetchedEventHandler CreditCardRealtimeInfoFetched;

    [ObservableProperty]
    public partial bool Initialized { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<IListItem> Cards { get; set; } = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsRenewalCardOrPinEnabled), nameof(IsInternationalUseEnabled))]
    public partial CardInfoModel SelectedCard { get; set; }

    [ObservableProperty]
    public partial BankAccountModel SelectedCardAccount { get; set; }

    [ObservableProperty]
    public partial EwlBalanceInquiryModel BalanceInquiry { get; set; }

    [ObservableProperty]
    public partial string AccessibilitySelectedCardDescription { get; set; }

    [ObservableProperty]
    public partial string AccessibilityExpensesDescription { get; set; }

    [ObservableProperty]
    public partial bool IsFetchingCreditCardRealtimeInfo { get; set; }

    /// <summary>
    /// False when no card is picked; otherwise true if either a card or a PIN renewal is allowed.
    /// The attribute on SelectedCard makes bindings re-read this value whenever the pick changes.
    /// </summary>
    public bool IsRenewalCardOrPinEnabled => SelectedCard != null && (SelectedCard.IsRenewalCardEnabled || SelectedCard.IsRenewalPinEnabled);

    /// <summary>
    /// Only a debit card whose IsActivationMaestroRegionModifiable is true qualifies; a credit card
    /// or no card gives false.
    /// </summary>
    public bool IsInternationalUseEnabled => SelectedCard is DebitCardInfoModel { IsActivationMaestroRegionModifiable: true };

    public IAsyncRelayCommand<OfficeInfoModel> GoToOfficeCommand { get; }

    public async Task Init()
    {
        // The whole collection is replaced, so bindings get a new instance. Initialized is set
        // only after the cards have arrived, and it stays false if the call throws.
        Cards = new ObservableCollection<IListItem>(await _cardService.GetCards());
        Initialized = true;
    }

    partial void OnSelectedCardChanged(CardInfoModel value)
    {
        // Runs on every change of SelectedCard, including a change to null, which clears the
        // account, the balance and both descriptions.
        SelectedCardAccount = value?.BankAccount;
        // The previous card's balance is cleared at once, so it is never shown under the new card
        // while the fetch runs.
        BalanceInquiry = null;
        AccessibilityExpensesDescription = null;
        AccessibilitySelectedCardDescription = value == null ? null : $"{value.Name}, {UtilFormatting.MaskPan(value.Pan)}";

        if (value is CreditCardInfoModel creditCard)
        {
            // The task is discarded so the selection change returns at once; the answer arrives
            // through the properties and the event.
            _ = FetchCreditCardRealtimeInfo(creditCard);
        }
    }

    /// <summary>
    /// Fetches the credit card's balance; a later pick makes an earlier answer stale.
    /// </summary>
    public async Task FetchCreditCardRealtimeInfo(CreditCardInfoModel creditCard)
    {
        IsFetchingCreditCardRealtimeInfo = true;
        try
        {
            var response = await _cardService.GetCreditCardBalance(creditCard);
            // Reference check against the current pick. If the user picked another card, or none,
            // while the call ran, this answer is dropped; the return also skips the event.
            if (SelectedCard != creditCard)
            {
                return;
            }

            // A null response or a null inquiry leaves BalanceInquiry null and the expenses
            // description null.
            BalanceInquiry = response?.BalanceInquiry;
            // Spent is processed plus reserved expenses, shown over the user limit, both in euro;
            // for example, 120 processed and 30 reserved against a limit of 1000 read as the
            // formatted 150 over the formatted 1000.
            AccessibilityExpensesDescription = BalanceInquiry == null
                ? null
                : $"{UtilFormatting.FormatAmount(BalanceInquiry.ExpensesProcessed + BalanceInquiry.ExpensesReserved, "EUR")} / {UtilFormatting.FormatAmount(BalanceInquiry.UserLimit, "EUR")}";
        }
        finally
        {
            // Cleared in finally, so the busy flag drops even when the balance call throws.
            IsFetchingCreditCardRealtimeInfo = false;
        }

        // Reached only when the answer belongs to the card still picked; an exception from the
        // balance call skips it too.
        CreditCardRealtimeInfoFetched?.Invoke();
    }

    private Task GoToOffice(OfficeInfoModel office)
    {
        // The office is handed over first, so it is in place before navigation starts.
        _officeManager.Office = office;
        // Navigation is posted to the dispatcher obtained for this object, so Shell is driven from
        // that dispatcher's thread.
        return this.GetDispatcher().DispatchAsync(() => Shell.Current.GoToAsync("OfficeDetailPage"));
    }

    public void Reset()
    {
        Initialized = false;
        Cards = [];
        // Set last, so OnSelectedCardChanged also clears the account, the balance and the
        // descriptions.
        SelectedCard = null;
    }
}

/// <summary>
/// Changing a credit card's limit: permanent or temporary, the new limit among those allowed, and
/// for a temporary one its period within the bounds the bank configured.
/// </summary>
public partial class CreditCardLimitManager(ICardService cardService) : ObservableObject, ICreditCardLimitManager
{
    [ObservableProperty]
    public partial CreditCardInfoModel Card { get; set; }

    [ObservableProperty]
    public partial string CreditCentralUrl { get; set; }

    /// <summary>
    /// Null means no choice has been made yet; Reset returns it to that state.
    /// </summary>
    [ObservableProperty]
    public partial bool? AdjustTemporaryLimit { get; set; }

    [ObservableProperty]
    public partial decimal? NewLimit { get; set; }

    [ObservableProperty]
    public partial DateTime? ActivationStartDate { get; set; }

    [ObservableProperty]
    public partial DateTime? ActivationEndDate { get; set; }

    [ObservableProperty]
    public partial List<decimal> CreditCardLimits { get; set; } = [];

    [ObservableProperty]
    public partial decimal? SelectedLimit { get; set; }

    [ObservableProperty]
    public partial DateTime ActivationStartDateMin { get; set; }

    [ObservableProperty]
    public partial DateTime ActivationStartDateMax { get; set; }

    [ObservableProperty]
    public partial int ActivationPeriodDaysMin { get; set; }

    [ObservableProperty]
    public partial int ActivationPeriodMonthsMax { get; set; }

    [ObservableProperty]
    public partial bool CanChangeActivationStartDate { get; set; }

    /// <summary>
    /// Starts afresh for the card with the bank's configuration; a temporary period starts today
    /// unless the start may be chosen.
    /// </summary>
    public async Task StartLimitChange(CreditCardInfoModel creditCard)
    {
        // Reset runs first, so a failed configuration call leaves everything cleared except Card.
        Reset();
        Card = creditCard;

        var config = await cardService.GetConfigNewCard();
        if (config == null)
        {
            return;
        }

        CreditCentralUrl = config.CreditCentralUrl;
        CanChangeActivationStartDate = config.TemporaryLimitDateFromConfigurable;
        // A bound left at DateTime's default value is replaced by today, so both bounds are always
        // real dates.
        ActivationStartDateMin = config.MinDateRangeTemporaryLimit == default ? DateTime.Today : config.MinDateRangeTemporaryLimit;
        ActivationStartDateMax = config.MaxDateRangeTemporaryLimit == default ? DateTime.Today : config.MaxDateRangeTemporaryLimit;
        ActivationPeriodDaysMin = config.MinTemporaryLimitDurationDays;
        ActivationPeriodMonthsMax = config.MaxTemporaryLimitDurationMonths;
        // When the start is fixed, the period starts today. When it may be chosen, the user must
        // pick it, and IsActivationPeriodValid fails until they do.
        ActivationStartDate = CanChangeActivationStartDate ? null : DateTime.Today;
    }

    /// <summary>
    /// The period is valid when it starts within the bounds and lasts at least the minimum days and
    /// at most the maximum months.
    /// </summary>
    public bool IsActivationPeriodValid()
    {
        // A missing start or end date makes the period invalid.
        if (ActivationStartDate is not { } start || ActivationEndDate is not { } end)
        {
            return false;
        }

        // Only the date parts count. Example with a minimum of 7 days and a maximum of 3 months: a
        // start 10 days before the end passes the days test, and the end may fall at most three
        // calendar months after the start. AddMonths moves a 31st to the last day of a shorter
        // month.
        return start.Date >= ActivationStartDateMin.Date && start.Date <= ActivationStartDateMax.Date
               && (end.Date - start.Date).TotalDays >= ActivationPeriodDaysMin
               && end.Date <= start.Date.AddMonths(ActivationPeriodMonthsMax);
    }

    /// <summary>
    /// Picking a limit from the list also makes it the new limit; setting NewLimit directly leaves
    /// SelectedLimit unchanged.
    /// </summary>
    partial void OnSelectedLimitChanged(decimal? value)
    {
        NewLimit = value;
    }

    public void Reset()
    {
        Card = null;
        CreditCentralUrl = null;
        AdjustTemporaryLimit = null;
        NewLimit = null;
        ActivationStartDate = null;
        ActivationEndDate = null;
        CreditCardLimits = [];
        SelectedLimit = null;
    }
}
