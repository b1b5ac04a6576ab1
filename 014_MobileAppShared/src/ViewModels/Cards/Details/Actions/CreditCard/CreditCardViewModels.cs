/*
 * View models for a credit card's limit change and its statements. The limit flow runs from
 * CreditCardLimitsViewModel to the selection, agreement and period pages and ends on the
 * validation page. These pages share their state only through ICreditCardLimitManager:
 * AdjustTemporaryLimit, the allowed CreditCardLimits, the SelectedLimit and the activation dates.
 * Each page reads what the one before it stored, so the manager must be primed by
 * ChooseLimitChangeCommand before the later pages open. The statements view model loads the card's
 * statements every time it appears, groups them by year and opens one as a PDF on request.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix;
using DrameLix.Util;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using MobileApp.Shared.Views.Phone.Cards.Details;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;
using ZalriFen.Frontend.Shared.Modules.Cards.Models;

namespace MobileApp.Shared.ViewModels.Cards.Details.Actions.CreditCard;

/// <summary>
/// A credit card's expenses and limit; changing the limit asks first whether temporarily or for good,
/// then the bank tells which limits the card may get.
/// </summary>
public class CreditCardLimitsViewModel : BaseViewModel
{
    public CreditCardLimitsViewModel(ICardManager cardManager, ICreditCardLimitManager creditCardLimitManager, ICardService cardService)
    {
        CardManager = cardManager;
        ExpensesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("CreditCardStatementsPage")));
        // The command raises OpenTemporaryLimitOverrideInteraction and leaves the rest to the
        // view. It can run only while the selected card is a CreditCardInfoModel whose
        // IsLimitUpdatePending is false; for any other card, or while an update is pending, it
        // stays disabled.
        NextCommand = new RelayCommand(() => OpenTemporaryLimitOverrideInteraction.Invoke(), () => CardManager.SelectedCard is CreditCardInfoModel { IsLimitUpdatePending: false });
        // The bool argument is true for a temporary change and false for a permanent one. The
        // bottom sheet is closed first, even when the selected card turns out not to be a credit
        // card.
        ChooseLimitChangeCommand = new AsyncRelayCommand<bool>(temporary => ExecuteBlockingAsync(async () =>
        {
            await CloseBottomSheet();
            if (CardManager.SelectedCard is not CreditCardInfoModel card)
            {
                return;
            }

            // AdjustTemporaryLimit is set only after StartLimitChange has been awaited. The
            // selection page reads the flag to choose its texts, and the agreement page reads it
            // to choose the route.
            await creditCardLimitManager.StartLimitChange(card);
            creditCardLimitManager.AdjustTemporaryLimit = temporary;
            IControllerResult check;
            List<decimal> allowed;
            // Both validation calls yield a result to check and the allowed limits from
            // UsageLimitsCardApplicant. The list is null when the result carries no Response.
            if (temporary)
            {
                var result = await cardService.ValidateCreditCardTemporaryLimitModification(card.Pan);
                (check, allowed) = (result, result.Response?.UsageLimitsCardApplicant);
            }
            else
            {
                var result = await cardService.ValidateCreditCardPermanentLimitModification(card.Pan);
                (check, allowed) = (result, result.Response?.UsageLimitsCardApplicant);
            }

            // On error the message is shown and the page stays put. StartLimitChange has already
            // run, but CreditCardLimits is left as it was.
            if (check.HasError)
            {
                await check.ShowControllerResultMessage();
                return;
            }

            // A null list is stored as empty, so the selection page then offers no limits at all.
            creditCardLimitManager.CreditCardLimits = allowed ?? [];
            await Shell.Current.GoToAsync("CreditCardLimitSelectionPage");
        }));
    }

    public ICardManager CardManager { get; }

    public IInteraction OpenTemporaryLimitOverrideInteraction { get; } = new Interaction();

    public IAsyncRelayCommand ExpensesCommand { get; }
    public IRelayCommand NextCommand { get; }
    public IAsyncRelayCommand<bool> ChooseLimitChangeCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // CanExecute is evaluated again because IsLimitUpdatePending may have changed since the
        // last visit.
        NextCommand.NotifyCanExecuteChanged();
        // The real-time fetch happens only when the manager is the concrete CardManager; any other
        // ICardManager skips it. A failure goes to HandleException and the page still appears.
        if (CardManager is CardManager manager && CardManager.SelectedCard is CreditCardInfoModel card)
        {
            try
            {
                await manager.FetchCreditCardRealtimeInfo(card);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }
    }
}

/// <summary>
/// The limit to ask for, among those the bank allows for the card.
/// </summary>
public class CreditCardLimitSelectionViewModel : BaseViewModel
{
    private List<SelectableListItem<decimal>> _limits;
    private SelectableListItem<decimal> _selectedLimit;

    public CreditCardLimitSelectionViewModel(ICreditCardLimitManager creditCardLimitManager)
    {
        CreditCardLimitManager = creditCardLimitManager;
        // Every item's IsSelected is set by reference comparison with SelectedLimit, so exactly
        // one item ends up flagged. With limits 1000 and 2000, picking the 2000 item flags only
        // that item and stores 2000 in the manager. A null SelectedLimit clears all flags and the
        // manager's limit, which disables Next.
        SelectLimitCommand = new RelayCommand(() =>
        {
            foreach (var limit in Limits ?? [])
            {
                limit.IsSelected = limit == SelectedLimit;
            }

            CreditCardLimitManager.SelectedLimit = SelectedLimit?.Item;
            NextCommand.NotifyCanExecuteChanged();
        });
        // Next checks the limit stored in the manager, not the SelectedLimit property, so it
        // changes only when SelectLimitCommand runs or the page appears.
        NextCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("CreditCardLimitAgreementPage")), () => CreditCardLimitManager.SelectedLimit != null);
    }

    public ICreditCardLimitManager CreditCardLimitManager { get; }

    public List<SelectableListItem<decimal>> Limits
    {
        get => _limits;
        private set => SetProperty(ref _limits, value);
    }

    public SelectableListItem<decimal> SelectedLimit
    {
        get => _selectedLimit;
        set => SetProperty(ref _selectedLimit, value);
    }

    /// <summary>
    /// The flag is compared with true, so an unset AdjustTemporaryLimit shows the permanent texts.
    /// </summary>
    public bool ShowTemporaryTexts => CreditCardLimitManager.AdjustTemporaryLimit == true;

    public IRelayCommand SelectLimitCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // ShowTemporaryTexts is computed from the manager without any change notice, so it is
        // raised here by hand.
        OnPropertyChanged(nameof(ShowTemporaryTexts));
        // Items are rebuilt on every appearance, and an item is pre-flagged when its limit equals
        // the manager's earlier SelectedLimit. With allowed limits 1500 and 3000 and an earlier
        // pick of 3000, coming back flags the 3000 item, and SelectedLimit becomes the first
        // flagged item.
        Limits = (CreditCardLimitManager.CreditCardLimits ?? [])
            .Select(limit => new SelectableListItem<decimal>(limit, limit == CreditCardLimitManager.SelectedLimit) { Title = UtilFormatting.FormatAmount(limit, "EUR") })
            .ToList();
        SelectedLimit = Limits.FirstOrDefault(limit => limit.IsSelected);
        NextCommand.NotifyCanExecuteChanged();
        return Task.CompletedTask;
    }
}

/// <summary>
/// The customer agrees that the bank consults the central register of credit; a temporary limit then asks its period.
/// </summary>
public class CreditCardLimitAgreementViewModel : BaseViewModel
{
    public CreditCardLimitAgreementViewModel(ICreditCardLimitManager creditCardLimitManager)
    {
        // A temporary change goes on to the period page; a permanent one goes straight to the
        // validation page.
        AgreeCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => creditCardLimitManager.AdjustTemporaryLimit == true
            ? Shell.Current.GoToAsync("CreditCardLimitPeriodPage")
            : Shell.Current.GoToAsync("CreditCardLimitValidationPage")));
        // CreditCentralUrl opens in the system browser, and any failure goes to HandleException.
        // The command is disabled while the URL is null or empty.
        ViewCentralBankForCreditCommand = new AsyncRelayCommand(async () =>
        {
            try
            {
                await Browser.Default.OpenAsync(creditCardLimitManager.CreditCentralUrl);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }, () => !string.IsNullOrEmpty(creditCardLimitManager.CreditCentralUrl));
    }

    public IAsyncRelayCommand AgreeCommand { get; }
    public IAsyncRelayCommand ViewCentralBankForCreditCommand { get; }
}

/// <summary>
/// The period of a temporary limit: it starts within the bank's bounds and lasts at least the
/// minimum number of days and at most the maximum number of months.
/// </summary>
public class CreditCardLimitPeriodViewModel : BaseViewModel
{
    public CreditCardLimitPeriodViewModel(ICreditCardLimitManager creditCardLimitManager)
    {
        CreditCardLimitManager = creditCardLimitManager;
        ConfirmCommand = new AsyncRelayCommand(Confirm);
    }

    public ICreditCardLimitManager CreditCardLimitManager { get; }

    public DateTime StartDate
    {
        // Until a start is chosen, the earliest allowed start is shown. Setting the start also
        // raises EndDateMin and EndDateMax, because both are derived from it, but EndDate itself
        // is left unchanged.
        get => CreditCardLimitManager.ActivationStartDate ?? CreditCardLimitManager.ActivationStartDateMin;
        set
        {
            CreditCardLimitManager.ActivationStartDate = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(EndDateMin));
            OnPropertyChanged(nameof(EndDateMax));
        }
    }

    public DateTime EndDate
    {
        get => CreditCardLimitManager.ActivationEndDate ?? EndDateSuggestion;
        set
        {
            CreditCardLimitManager.ActivationEndDate = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The end lies at least max(1, ActivationPeriodDaysMin) days after the start. A minimum of 0
    /// still gives start plus 1 day, and a minimum of 7 gives start plus 7 days.
    /// </summary>
    public DateTime EndDateMin => StartDate.AddDays(Math.Max(1, CreditCardLimitManager.ActivationPeriodDaysMin));

    /// <summary>
    /// The end lies at most max(1, ActivationPeriodMonthsMax) months after the start, so the window
    /// is never shorter than one month.
    /// </summary>
    public DateTime EndDateMax => StartDate.AddMonths(Math.Max(1, CreditCardLimitManager.ActivationPeriodMonthsMax));

    public DateTime EndDateSuggestion => EndDateMin;

    /// <summary>
    /// The message shows the raw minimum days and maximum months, not the values clamped to 1 in
    /// EndDateMin and EndDateMax.
    /// </summary>
    public string Info => string.Format(AppResources.cards_credit_limit_activation_period_info, CreditCardLimitManager.ActivationPeriodDaysMin, CreditCardLimitManager.ActivationPeriodMonthsMax);

    public IAsyncRelayCommand ConfirmCommand { get; }

    protected override Task OnAppearingAsync()
    {
        // The manager's dates are filled only while unset, so choices from an earlier visit
        // survive. All derived properties are then raised, because none of them notify on their
        // own.
        CreditCardLimitManager.ActivationStartDate ??= CreditCardLimitManager.ActivationStartDateMin;
        CreditCardLimitManager.ActivationEndDate ??= EndDateSuggestion;
        foreach (var name in new[] { nameof(StartDate), nameof(EndDate), nameof(EndDateMin), nameof(EndDateMax), nameof(EndDateSuggestion), nameof(Info) })
        {
            OnPropertyChanged(name);
        }

        return Task.CompletedTask;
    }

    private Task Confirm()
    {
        // The period is checked only when the manager is the concrete CreditCardLimitManager. An
        // invalid period shows Info as an error and stays on the page.
        if (CreditCardLimitManager is CreditCardLimitManager manager && !manager.IsActivationPeriodValid())
        {
            MessageHandler.Show(null, Info, MessageWidgetType.ERROR);
            return Task.CompletedTask;
        }

        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("CreditCardLimitValidationPage"));
    }
}

/// <summary>
/// The limit change is with the bank for validation; back goes to the card.
/// </summary>
public class CreditCardLimitValidationViewModel : BaseViewModel
{
    public CreditCardLimitValidationViewModel()
    {
        GoBackCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            // The stack is cleared down to CardDetailPage before popping one level, so going back
            // lands on the card rather than on an earlier step of the limit flow.
            NavigationUtils.ClearNavigationStack(typeof(CardDetailPage));
            await Shell.Current.GoToAsync("..");
        }));
    }

    public IAsyncRelayCommand GoBackCommand { get; }
}

/// <summary>
/// The statements of a credit card by year, each downloaded as a PDF; while the bank is still
/// retrieving them the user may ask again.
/// </summary>
public class CreditCardStatementsViewModel : BaseViewModel
{
    private readonly ICardService _cardService;
    private readonly IPlatform _platform;
    private List<StatementsGroup> _statements;
    private bool _isFetching;
    private bool _isBeingRetrieved;

    public CreditCardStatementsViewModel(ICardManager cardManager, ICardService cardService, IPlatform platform)
    {
        CardManager = cardManager;
        _cardService = cardService;
        _platform = platform;
        // Retry simply runs Load again, for instance while the statements are still being
        // retrieved.
        RetryCommand = new AsyncRelayCommand(Load);
        DownloadPdfCommand = new AsyncRelayCommand<CreditCardStatementInfoModel>(Download);
    }

    public ICardManager CardManager { get; }

    public List<StatementsGroup> Statements
    {
        get => _statements;
        private set => SetProperty(ref _statements, value);
    }

    public bool IsFetching
    {
        get => _isFetching;
        private set => SetProperty(ref _isFetching, value);
    }

    public bool IsBeingRetrieved
    {
        get => _isBeingRetrieved;
        private set => SetProperty(ref _isBeingRetrieved, value);
    }

    public IAsyncRelayCommand RetryCommand { get; }
    public IAsyncRelayCommand<CreditCardStatementInfoModel> DownloadPdfCommand { get; }

    protected override Task OnAppearingAsync() => Load();

    /// <summary>
    /// Without a credit card selected nothing happens and IsFetching stays false. Otherwise
    /// IsFetching is true for the whole call and is reset in finally, whether the call errors,
    /// throws or succeeds.
    /// </summary>
    private async Task Load()
    {
        if (CardManager.SelectedCard is not CreditCardInfoModel card)
        {
            return;
        }

        IsFetching = true;
        try
        {
            var result = await _cardService.GetCreditCardStatements(card);
            if (result.HasError)
            {
                // On error the list is emptied, but IsBeingRetrieved keeps its earlier value.
                MessageHandler.Show(result);
                Statements = [];
                return;
            }

            IsBeingRetrieved = result.Response.Status == CreditCardStatementStatus.BeingRetrieved;
            // Sorting newest first before grouping by year gives newest-year groups first, each
            // newest first. Statements from March and January of one year and December of the year
            // before give two groups: the later year holding March then January, then the earlier
            // year.
            Statements = (result.Response.Infos ?? []).OrderByDescending(statement => statement.Date)
                .GroupBy(statement => statement.Date.Year)
                .Select(year => new StatementsGroup(year.Key.ToString(), year))
                .ToList();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsFetching = false;
        }
    }

    private Task Download(CreditCardStatementInfoModel statement)
    {
        // A null statement, or a selected card that is not a credit card, does nothing.
        if (statement == null || CardManager.SelectedCard is not CreditCardInfoModel card)
        {
            return Task.CompletedTask;
        }

        return ExecuteBlockingAsync(async () =>
        {
            var result = await _cardService.GetCreditCardStatementPdf(card, statement);
            if (result.HasError)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            // Null PDF bytes become an empty stream. A missing file name falls back to the
            // statement's HashedId with a .pdf extension.
            await _platform.FileManager.OpenFileFromStream(new MemoryStream(result.Response.PdfByteArray ?? []), result.Response.PdfFileName ?? $"{statement.HashedId}.pdf", true, false);
        });
    }
}

/// <summary>
/// The statements of one year (a group of a statements list).
/// </summary>
public class StatementsGroup(string name, IEnumerable<object> statements) : List<object>(statements)
{
    /// <summary>
    /// The group's title is the year as text, and the list holds that year's statements as objects.
    /// </summary>
    public string Name { get; } = name;
}
