/*
 * Drives a credit card request. On each appearance it checks the account from the shared new-card
 * manager with the card service, which yields the allowed limits (shown as euro amounts) and the
 * conditions. Both are stored back on the manager. The request button is enabled only once the
 * conditions were scrolled to their end, a limit is chosen and the manager is not busy. The
 * manager then performs the request after a bottom-sheet confirmation. Cancelling here, or leaving
 * the validation page, calls CancelCreditCardRequest on the manager.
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
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace MobileApp.Shared.ViewModels.Cards.NewCreditCard;

/// <summary>
/// A new credit card: the limit among those the bank allows, the conditions (read to the end, each
/// can be downloaded), then the request after a confirmation, signed and validated by the card company.
/// </summary>
public class NewCreditCardInfoViewModel : BaseViewModel
{
    private readonly ICardService _cardService;
    private readonly IPlatform _platform;
    private List<SelectableListItem<decimal>> _limits;
    private SelectableListItem<decimal> _selectedLimit;
    private bool _hasReadConditions;

    public NewCreditCardInfoViewModel(INewCardAndPinManager newCardAndPinManager, ICardService cardService, IPlatform platform)
    {
        NewCardAndPinManager = newCardAndPinManager;
        _cardService = cardService;
        _platform = platform;
        // Marks only the chosen item as selected, so one limit is highlighted, then hands its
        // amount to the manager; a null SelectedLimit clears the manager's limit and so disables
        // the request.
        SelectLimitCommand = new RelayCommand(() =>
        {
            foreach (var limit in Limits ?? [])
            {
                limit.IsSelected = limit == SelectedLimit;
            }

            NewCardAndPinManager.SelectedCreditCardLimit = SelectedLimit?.Item;
            RequestCardCommand.NotifyCanExecuteChanged();
        });
        DownloadConditionCommand = new AsyncRelayCommand<ConditionModel>(Download);
        RequestCardCommand = new RelayCommand(Request, () => HasReadConditions && NewCardAndPinManager.SelectedCreditCardLimit != null && !NewCardAndPinManager.IsBusy);
        CancelCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            NewCardAndPinManager.CancelCreditCardRequest();
            await Shell.Current.GoToAsync("..");
        }));
    }

    public INewCardAndPinManager NewCardAndPinManager { get; }

    public IInteraction OpenNewCardConfirmationInteraction => OpenConfirmationInteraction;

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
    /// The conditions were scrolled through to their end.
    /// </summary>
    public bool HasReadConditions
    {
        get => _hasReadConditions;
        private set
        {
            SetProperty(ref _hasReadConditions, value);
            RequestCardCommand.NotifyCanExecuteChanged();
        }
    }

    public IRelayCommand SelectLimitCommand { get; }
    public IAsyncRelayCommand<ConditionModel> DownloadConditionCommand { get; }
    public IRelayCommand RequestCardCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }

    /// <summary>
    /// Called by the view when the conditions reach their end; this is the only place that turns
    /// HasReadConditions on.
    /// </summary>
    public void OnScrolledToEnd() => HasReadConditions = true;

    protected override async Task OnAppearingAsync()
    {
        // Reset on every appearance, so the conditions must be scrolled through again before a
        // request is possible.
        HasReadConditions = false;
        var account = NewCardAndPinManager.Account?.BankAccountNumberIban;
        // Without an account nothing is loaded and Limits keeps its former value (null on a first
        // visit), which the select command tolerates through its null check.
        if (account == null)
        {
            return;
        }

        try
        {
            var validation = await _cardService.ValidateNewCreditCard(account);
            if (validation.HasError)
            {
                MessageHandler.Show(validation);
                return;
            }

            // A null limit list becomes empty so the projection below never fails; e.g. limits
            // 1000 and 2500 give two items, each titled with its amount formatted in euro.
            NewCardAndPinManager.CreditCardLimits = validation.Response.PermanentUsageLimitsCardApplicant ?? [];
            Limits = NewCardAndPinManager.CreditCardLimits.Select(limit => new SelectableListItem<decimal>(limit) { Title = UtilFormatting.FormatAmount(limit, "EUR") }).ToList();
            var conditions = await _cardService.GetNewCardConditions(account);
            // Conditions are fetched only after a successful validation; if that call fails the
            // list is just empty and no message is shown.
            NewCardAndPinManager.Conditions = new(conditions.HasError ? [] : conditions.Response.Conditions ?? []);
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }

    /// <summary>
    /// A null condition is ignored; on success the condition is flagged read or downloaded and the
    /// PDF opens from memory, named after its hashed id with .pdf when the service gives no file
    /// name.
    /// </summary>
    private Task Download(ConditionModel condition) => condition == null ? Task.CompletedTask : ExecuteBlockingAsync(async () =>
    {
        var result = await _cardService.DownloadNewCardCondition(condition);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        condition.IsReadOrDownloaded = true;
        await _platform.FileManager.OpenFileFromStream(new MemoryStream(result.Response.PdfByteArray ?? []), result.Response.PdfFileName ?? $"{condition.HashedId}.pdf", true, false);
    });

    private void Request()
    {
        // Set before asking, so the manager has the page to go to once the request is confirmed.
        NewCardAndPinManager.PostConfirmationPath = "NewCreditCardValidationPage";
        // The confirmation text holds the account's IBAN; the request runs only if the user
        // confirms, and its exceptions are handled here.
        RequestBottomSheetConfirmation(AppResources.cards_credit_card, string.Format(AppResources.card_new_card_info_for_account, TransferTexts(NewCardAndPinManager)), async () => await ExecuteBlockingAsync(async () =>
        {
            try
            {
                await NewCardAndPinManager.RequestNewCreditCard();
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
        }));
    }

    private static string TransferTexts(INewCardAndPinManager manager) => Transfer.TransferTexts.Iban(manager.Account?.BankAccountNumberIban);
}

/// <summary>
/// The credit card request is with the card company for validation; back goes to the products.
/// </summary>
public class NewCreditCardValidationViewModel : BaseViewModel
{
    public NewCreditCardValidationViewModel(INewCardAndPinManager newCardAndPinManager)
    {
        GoBackCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            newCardAndPinManager.CancelCreditCardRequest();
            await Shell.Current.GoToAsync("//ServicesPage");
        }));
    }

    public IAsyncRelayCommand GoBackCommand { get; }
}
