/*
 * Drives opening an account as a chain of Shell pages. Each view model reads and writes the one
 * shared IAccountCreationManager, which holds the chosen type, the KYC answers, the new account
 * number and the progress. Next counts a step before navigating. Other moves navigate directly and
 * leave the progress alone: the info pages, the proposals and the detours to other features. The
 * route runs from type selection through info, steps and holder, optionally through the KYC
 * questions, then to correctness (which saves KYC), privacy, conditions and signing. After that,
 * each proposal page either opens its own feature or goes on via Pass. Complete resets the manager
 * and returns to the services page.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace MobileApp.Shared.ViewModels.Accounts.Creation;

/// <summary>
/// A step of opening an account over the account creation manager: each step forward
/// moves the progress on (the manager's back command moves it back).
/// </summary>
public abstract class AccountCreationStepViewModel(IAccountCreationManager accountCreationManager) : BaseViewModel
{
    public IAccountCreationManager AccountCreationManager { get; } = accountCreationManager;

    /// <summary>
    /// The progress is counted before the navigation starts, inside the blocking wrapper. If the
    /// navigation then fails, the step has already been counted.
    /// </summary>
    protected Task Next(string route) => ExecuteBlockingAsync(() =>
    {
        AccountCreationManager.UpdateProgress();
        return Shell.Current.GoToAsync(route);
    });

    /// <summary>
    /// Ends the flow: back to the products tab.
    /// </summary>
    protected Task Complete() => ExecuteBlockingAsync(async () =>
    {
        // Resets the shared manager first. The leading slashes make the route absolute, so
        // navigation lands on ServicesPage at the shell root rather than pushing another flow
        // page.
        AccountCreationManager.Reset();
        await Shell.Current.GoToAsync("//ServicesPage");
    });
}

/// <summary>
/// The account types the user may open, browsed one by one (or listed for screen readers).
/// </summary>
public class AccountTypeSelectionViewModel : AccountCreationStepViewModel
{
    private int _carouselPosition;

    public AccountTypeSelectionViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        // Both buttons clamp the position. With three types, Next stops at 2 and Previous stops at
        // 0.
        NextCommand = new RelayCommand(() => CarouselPosition = Math.Min(CarouselPosition + 1, Count - 1));
        PreviousCommand = new RelayCommand(() => CarouselPosition = Math.Max(CarouselPosition - 1, 0));
        SelectAccountTypeCommand = new AsyncRelayCommand<AccountType>(type =>
        {
            // A type passed as parameter, as from a row of the accessible list, wins. Without one,
            // the type at the carousel position is used. If that lookup gives null (no types, or a
            // position past the end), the user stays on this page.
            AccountCreationManager.AccountType = type ?? AccountCreationManager.AccountTypes?.ElementAtOrDefault(CarouselPosition);
            return AccountCreationManager.AccountType == null ? Task.CompletedTask : ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountTypeInfoPage"));
        });
    }

    private int Count => AccountCreationManager.AccountTypes?.Count ?? 0;

    public int CarouselPosition { get => _carouselPosition; set => SetProperty(ref _carouselPosition, value); }

    /// <summary>
    /// Derived from the manager's list, which no setter here notifies. It is therefore raised by
    /// hand once the types are loaded.
    /// </summary>
    public bool HasMultipleOptions => Count > 1;

    /// <summary>
    /// The types listed one under the other instead of the carousel (for screen readers).
    /// </summary>
    public bool UseAccessibleLayout { get; set; }

    public IRelayCommand NextCommand { get; }
    public IRelayCommand PreviousCommand { get; }
    public IAsyncRelayCommand<AccountType> SelectAccountTypeCommand { get; }

    /// <summary>
    /// Every visit starts a new flow with a reset manager. Customer info loads before the account
    /// types, so a failure there skips the types. Any exception is handled here, and finally always
    /// ends the loading state.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        AccountCreationManager.Reset();
        IsLoading = true;
        try
        {
            await AccountCreationManager.InitCustomerInfo();
            await AccountCreationManager.InitAccountTypes();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsLoading = false;
        }

        // Back to the first type, because the list may differ from the one shown last time.
        CarouselPosition = 0;
        OnPropertyChanged(nameof(HasMultipleOptions));
    }
}

/// <summary>
/// What the chosen account type offers.
/// </summary>
public class AccountTypeInfoViewModel : AccountCreationStepViewModel
{
    public AccountTypeInfoViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        // Goes on by plain navigation rather than Next, so the progress does not move on this
        // page.
        ContinueCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountCreationStepsPage")));
    }

    public IAsyncRelayCommand ContinueCommand { get; }
}

/// <summary>
/// The steps ahead; then for whom the account is.
/// </summary>
public class AccountCreationStepsViewModel : AccountCreationStepViewModel
{
    public AccountCreationStepsViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        ContinueCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountCreationTargetHolderPage")));
    }

    public IAsyncRelayCommand ContinueCommand { get; }
}

/// <summary>
/// For whom the account is: only an account for the user alone is opened in the app (then the
/// questions about income, if the bank asks them); the others are opened at the office.
/// </summary>
public class AccountCreationTargetHolderViewModel : AccountCreationStepViewModel
{
    /// <summary>
    /// Holds the nameof of the chosen Is…Selected property, or null. Each flag compares against it,
    /// so at most one flag is true.
    /// </summary>
    private string _selected;

    public AccountCreationTargetHolderViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        SelectMyselfCommand = new AsyncRelayCommand(() => Select(nameof(IsMyselfSelected)));
        SelectMultipleCommand = new AsyncRelayCommand(() => Select(nameof(IsMultipleSelected)));
        SelectChildCommand = new AsyncRelayCommand(() => Select(nameof(IsChildSelected)));
        SelectCompanyCommand = new AsyncRelayCommand(() => Select(nameof(IsCompanySelected)));
    }

    public bool IsMyselfSelected => _selected == nameof(IsMyselfSelected);
    public bool IsMultipleSelected => _selected == nameof(IsMultipleSelected);
    public bool IsChildSelected => _selected == nameof(IsChildSelected);
    public bool IsCompanySelected => _selected == nameof(IsCompanySelected);

    public IAsyncRelayCommand SelectMyselfCommand { get; }
    public IAsyncRelayCommand SelectMultipleCommand { get; }
    public IAsyncRelayCommand SelectChildCommand { get; }
    public IAsyncRelayCommand SelectCompanyCommand { get; }

    /// <summary>
    /// Clears any earlier pick each time the page appears.
    /// </summary>
    protected override Task OnAppearingAsync() => Show(null);

    private async Task Select(string holder)
    {
        await Show(holder);
        // Any holder other than the user alone shows a popup and stays here with that choice
        // marked. Only Myself continues.
        if (!IsMyselfSelected)
        {
            await DisplayUtils.ShowPopup(AppResources.account_creation_target_holder, AppResources.account_creation_visit_office);
            return;
        }

        // When the bank requires KYC, the questions come first. Their last page also leads to the
        // correctness page.
        await Next(AccountCreationManager.IsKycRequired ? "KycOccupationPage" : "AccountCreationCorrectnessPage");
    }

    /// <summary>
    /// Returns a completed task only so it can serve as OnAppearingAsync. It notifies all four
    /// flags, since the old and the new choice can both change.
    /// </summary>
    private Task Show(string holder)
    {
        _selected = holder;
        foreach (var name in new[] { nameof(IsMyselfSelected), nameof(IsMultipleSelected), nameof(IsChildSelected), nameof(IsCompanySelected) })
        {
            OnPropertyChanged(name);
        }

        return Task.CompletedTask;
    }
}

/// <summary>
/// The term of a term account (when the account type has one).
/// </summary>
public class AccountTermSelectionViewModel : AccountCreationStepViewModel
{
    private SelectableListItem<string> _selectedTerm;

    public AccountTermSelectionViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        // Marks the item equal to SelectedTerm as chosen and clears the rest. It then re-checks
        // NextCommand, whose guard needs a selected term.
        SelectTermCommand = new RelayCommand(() =>
        {
            foreach (var term in Terms)
            {
                term.IsSelected = term == SelectedTerm;
            }

            NextCommand.NotifyCanExecuteChanged();
        });
        NextCommand = new AsyncRelayCommand(() =>
        {
            // Stores the term's item on the manager before moving to the correctness page.
            AccountCreationManager.AccountTerm = SelectedTerm.Item;
            return Next("AccountCreationCorrectnessPage");
        }, () => SelectedTerm != null);
    }

    /// <summary>
    /// The terms offered; the bank's account types carry none, so the list starts empty.
    /// </summary>
    public List<SelectableListItem<string>> Terms { get; set; } = [];

    public SelectableListItem<string> SelectedTerm { get => _selectedTerm; set => SetProperty(ref _selectedTerm, value); }

    public IRelayCommand SelectTermCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }
}

/// <summary>
/// The user confirms the data the bank has are correct; the income answers are saved with it.
/// </summary>
public class AccountCreationCorrectnessViewModel : AccountCreationStepViewModel
{
    private readonly IOnboardingService _onboardingService;
    private bool _isSavingKyc;

    public AccountCreationCorrectnessViewModel(IAccountCreationManager accountCreationManager, IOnboardingService onboardingService) : base(accountCreationManager)
    {
        _onboardingService = onboardingService;
        ConfirmCommand = new AsyncRelayCommand(Confirm);
    }

    public bool IsSavingKyc { get => _isSavingKyc; private set => SetProperty(ref _isSavingKyc, value); }

    public IAsyncRelayCommand ConfirmCommand { get; }

    private async Task Confirm()
    {
        // KYC answers are sent only when the bank requires them. Otherwise confirming goes
        // straight to the privacy page.
        if (AccountCreationManager.IsKycRequired)
        {
            // The flag shows the save in progress. The finally block clears it whether the save
            // returns an error, throws or succeeds.
            IsSavingKyc = true;
            try
            {
                var saved = await _onboardingService.SaveKyc(AccountCreationManager.KYC);
                // A failed save shows the result's message and returns before Next, so the user
                // stays here and the progress does not move.
                if (saved.HasError)
                {
                    MessageHandler.Show(saved);
                    return;
                }
            }
            finally
            {
                IsSavingKyc = false;
            }
        }

        await Next("AccountCreationPrivacyPage");
    }
}

/// <summary>
/// The privacy statement accepted, or an appointment at the office instead.
/// </summary>
public class AccountCreationPrivacyViewModel : AccountCreationStepViewModel
{
    private bool _isCreatingAppointment;

    public AccountCreationPrivacyViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        ConfirmCommand = new AsyncRelayCommand(() => Next("AccountCreationConditionsPage"));
        // Leaves the flow for the office list without Next. The flag covers only the navigation.
        CreateAppointmentCommand = new AsyncRelayCommand(async () =>
        {
            IsCreatingAppointment = true;
            try
            {
                await Shell.Current.GoToAsync("OfficeListPage");
            }
            finally
            {
                IsCreatingAppointment = false;
            }
        });
    }

    public bool IsCreatingAppointment { get => _isCreatingAppointment; private set => SetProperty(ref _isCreatingAppointment, value); }

    public IAsyncRelayCommand ConfirmCommand { get; }
    public IAsyncRelayCommand CreateAppointmentCommand { get; }
}

/// <summary>
/// The account's conditions (each downloadable); once the user says they received them the account
/// is asked for and signed.
/// </summary>
public class AccountCreationConditionsViewModel : AccountCreationStepViewModel
{
    private readonly IBankAccountCreationService _bankAccountCreationService;
    private readonly IAccountCreationSigner _accountCreationSigner;
    private readonly IPlatform _platform;
    private List<ConditionModel> _conditions;
    private ConditionModel _selectedCondition;
    private bool _documentsReceived;

    public AccountCreationConditionsViewModel(IAccountCreationManager accountCreationManager, IBankAccountCreationService bankAccountCreationService, IAccountCreationSigner accountCreationSigner, IPlatform platform)
        : base(accountCreationManager)
    {
        _bankAccountCreationService = bankAccountCreationService;
        _accountCreationSigner = accountCreationSigner;
        _platform = platform;
        DownloadSelectedConditionCommand = new AsyncRelayCommand(Download);
        // Runs only once DocumentsReceived is true. It prepares the signer with the chosen type
        // and starts signing. Nothing here navigates afterwards.
        NextCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(async () =>
        {
            _accountCreationSigner.Prepare(AccountCreationManager.AccountType);
            await _accountCreationSigner.StartSigning();
        }), () => DocumentsReceived);
    }

    public string Title => AccountCreationManager.StepTitle;

    public string InfoText => AppResources.account_creation_conditions_info;

    public string InfoMessage => AppResources.account_creation_conditions_acceptance;

    public List<ConditionModel> Conditions { get => _conditions; private set => SetProperty(ref _conditions, value); }

    public ConditionModel SelectedCondition { get => _selectedCondition; set => SetProperty(ref _selectedCondition, value); }

    public bool DocumentsReceived
    {
        get => _documentsReceived;
        set
        {
            SetProperty(ref _documentsReceived, value);
            // Notifies NextCommand on every set, because its CanExecute reads this flag.
            NextCommand.NotifyCanExecuteChanged();
        }
    }

    public IAsyncRelayCommand DownloadSelectedConditionCommand { get; }
    public IAsyncRelayCommand NextCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        // Unticked on every visit, so receipt must be confirmed again. With no account type
        // chosen, the load is skipped and the previous Conditions stay.
        DocumentsReceived = false;
        if (AccountCreationManager.AccountType == null)
        {
            return;
        }

        IsLoading = true;
        try
        {
            var result = await _bankAccountCreationService.GetConditions(AccountCreationManager.AccountType.Type);
            if (result.HasError)
            {
                MessageHandler.Show(result);
            }

            // An error gives an empty list after its message. So does a response without
            // Conditions. After a completed call the view never sees null.
            Conditions = result.HasError ? [] : result.Response.Conditions ?? [];
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsLoading = false;
        }
    }

    private async Task Download()
    {
        // The selection is cleared before anything else, so the same row can be selected again.
        // The local copy keeps the condition to fetch.
        var condition = SelectedCondition;
        SelectedCondition = null;
        if (condition == null)
        {
            return;
        }

        var result = await _bankAccountCreationService.DownloadCondition(condition);
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        // Opens the PDF bytes from memory under the file name from the response. If the response
        // has no name, the condition's HashedId plus ".pdf" is used. Missing bytes give an empty
        // stream.
        await _platform.FileManager.OpenFileFromStream(new MemoryStream(result.Response.PdfByteArray ?? []), result.Response.PdfFileName ?? $"{condition.HashedId}.pdf", true, false);
    }
}

/// <summary>
/// After the account: the proposals of the bank (a bank switch, a standing order, a checking account,
/// a card), each taken or passed; the next one is the manager's post-creation page.
/// </summary>
public abstract class AccountCreationProposalViewModel(IAccountCreationManager accountCreationManager) : AccountCreationStepViewModel(accountCreationManager)
{
    /// <summary>
    /// Picks the next page. It is the card offer when the type allows a card application and this
    /// page is not the card offer already. Otherwise it is the description page, so passing the
    /// card offer never leads back to it.
    /// </summary>
    protected Task Pass() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync(AccountCreationManager.AccountType?.IsCardApplicationAllowed == true && this is not AccountCreationCardRequestViewModel
        ? "AccountCreationCardRequestPage" : "AccountCreationDescriptionPage"));
}

public class AccountCreationBankSwitchRequestViewModel : AccountCreationProposalViewModel
{
    private bool _isStartingBankSwitch;

    public AccountCreationBankSwitchRequestViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        // The flag covers only the navigation into the bank switch feature. The finally block
        // clears it even if the navigation throws.
        StartBankSwitchCommand = new AsyncRelayCommand(async () =>
        {
            IsStartingBankSwitch = true;
            try
            {
                await Shell.Current.GoToAsync("BankSwitchIntroPage");
            }
            finally
            {
                IsStartingBankSwitch = false;
            }
        });
        IgnoreBankSwitchCommand = new AsyncRelayCommand(Pass);
    }

    public bool IsStartingBankSwitch { get => _isStartingBankSwitch; private set => SetProperty(ref _isStartingBankSwitch, value); }

    public string InfoMessage => AppResources.account_creation_bank_switch_request_info;

    public IAsyncRelayCommand StartBankSwitchCommand { get; }
    public IAsyncRelayCommand IgnoreBankSwitchCommand { get; }
}

public class AccountCreationRecurringTransferRequestViewModel : AccountCreationProposalViewModel
{
    public AccountCreationRecurringTransferRequestViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        StartRecurringTransferCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountDetailActionRecurringTransferOverviewPage")));
        IgnoreRecurringTransferCommand = new AsyncRelayCommand(Pass);
    }

    public string InfoText => AppResources.account_creation_recurring_transfer_request_info;

    public IAsyncRelayCommand StartRecurringTransferCommand { get; }
    public IAsyncRelayCommand IgnoreRecurringTransferCommand { get; }
}

public class AccountCreationCheckingRequestViewModel : AccountCreationProposalViewModel
{
    public AccountCreationCheckingRequestViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        // Returns to type selection to open another account. That page's OnAppearingAsync resets
        // the manager, which drops this flow's state.
        RequestCheckingCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountTypeSelectionPage")));
        IgnoreCheckingCommand = new AsyncRelayCommand(Pass);
    }

    public string Info => AppResources.account_creation_checking_info;

    public IAsyncRelayCommand RequestCheckingCommand { get; }
    public IAsyncRelayCommand IgnoreCheckingCommand { get; }
}

/// <summary>
/// A card with the new account, sent to the user's address (or the office).
/// </summary>
public class AccountCreationCardRequestViewModel : AccountCreationProposalViewModel
{
    private bool _isRequestingCard;

    public AccountCreationCardRequestViewModel(IAccountCreationManager accountCreationManager, ICardService cardService) : base(accountCreationManager)
    {
        RequestCardCommand = new AsyncRelayCommand(async () =>
        {
            IsRequestingCard = true;
            try
            {
                // Requests a card for the account number the manager holds. An error shows its
                // message and keeps the user on this page.
                var result = await cardService.RequestNewCard(AccountCreationManager.AccountNumber);
                if (result.HasError)
                {
                    MessageHandler.Show(result);
                    return;
                }

                // The requested page then goes on to the description page, the same end that
                // passing reaches.
                await Shell.Current.GoToAsync("AccountCreationCardRequestedPage");
            }
            finally
            {
                IsRequestingCard = false;
            }
        });
        IgnoreCardCommand = new AsyncRelayCommand(Pass);
    }

    public bool IsRequestingCard { get => _isRequestingCard; private set => SetProperty(ref _isRequestingCard, value); }

    public IAsyncRelayCommand RequestCardCommand { get; }
    public IAsyncRelayCommand IgnoreCardCommand { get; }
}

public class AccountCreationCardRequestedViewModel : AccountCreationStepViewModel
{
    public AccountCreationCardRequestedViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        CompleteAccountCreationCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountCreationDescriptionPage")));
    }

    public IAsyncRelayCommand CompleteAccountCreationCommand { get; }
}

/// <summary>
/// The new account's own name (or none).
/// </summary>
public class AccountCreationDescriptionViewModel : AccountCreationStepViewModel
{
    private readonly IBankAccountService _bankAccountService;
    private string _accountDescription;
    private bool _isUpdatingDescription;

    public AccountCreationDescriptionViewModel(IAccountCreationManager accountCreationManager, IBankAccountService bankAccountService) : base(accountCreationManager)
    {
        _bankAccountService = bankAccountService;
        NextCommand = new AsyncRelayCommand(SaveDescription);
        SkipCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("AccountCreationCompletedPage")));
    }

    public string AccountDescription { get => _accountDescription; set => SetProperty(ref _accountDescription, value); }

    public bool IsUpdatingDescription { get => _isUpdatingDescription; private set => SetProperty(ref _isUpdatingDescription, value); }

    public IAsyncRelayCommand NextCommand { get; }
    public IAsyncRelayCommand SkipCommand { get; }

    private async Task SaveDescription()
    {
        // A blank or whitespace-only name is not sent. The flow goes on as if the step were
        // skipped.
        if (string.IsNullOrWhiteSpace(AccountDescription))
        {
            await Shell.Current.GoToAsync("AccountCreationCompletedPage");
            return;
        }

        IsUpdatingDescription = true;
        try
        {
            // The name is sent trimmed. The cache is cleared only after the change succeeds.
            var result = await _bankAccountService.ModifyBankAccountUserDescription(AccountCreationManager.AccountNumber, AccountDescription.Trim());
            if (result.HasError)
            {
                MessageHandler.Show(result);
                return;
            }

            _bankAccountService.ClearCache();
            await Shell.Current.GoToAsync("AccountCreationCompletedPage");
        }
        finally
        {
            IsUpdatingDescription = false;
        }
    }
}

/// <summary>
/// The account is opened: its number can be shared and the account made a favourite.
/// </summary>
public class AccountCreationCompletedViewModel : AccountCreationStepViewModel
{
    private bool _addToFavorites;

    public AccountCreationCompletedViewModel(IAccountCreationManager accountCreationManager, IFavoritesService favoritesService) : base(accountCreationManager)
    {
        ToggleFavoriteCommand = new RelayCommand(() => AddToFavorites = !AddToFavorites);
        // Shares the account number, formatted by TransferTexts.Iban, through the platform share
        // sheet with the localized share title.
        ShareAccountNumberCommand = new AsyncRelayCommand(() => Microsoft.Maui.ApplicationModel.DataTransfer.Share.Default.RequestAsync(
            new Microsoft.Maui.ApplicationModel.DataTransfer.ShareTextRequest(Transfer.TransferTexts.Iban(AccountCreationManager.AccountNumber), AppResources.share_title)));
        CompleteAccountCreationCommand = new AsyncRelayCommand(async () =>
        {
            // The favourite is added only when the flow is finished, not when toggled, so toggling
            // back and forth sends nothing. Complete then resets the manager and leaves the flow.
            if (AddToFavorites)
            {
                await favoritesService.AddFavoriteBankAccount(AccountCreationManager.AccountNumber);
            }

            await Complete();
        });
    }

    public string Title => AppResources.account_creation_completion;

    public bool AddToFavorites { get => _addToFavorites; set => SetProperty(ref _addToFavorites, value); }

    public IRelayCommand ToggleFavoriteCommand { get; }
    public IAsyncRelayCommand ShareAccountNumberCommand { get; }
    public IAsyncRelayCommand CompleteAccountCreationCommand { get; }
}

/// <summary>
/// The account could not be opened: why, and back to the products.
/// </summary>
public class AccountCreationFailedViewModel : AccountCreationStepViewModel
{
    public AccountCreationFailedViewModel(IAccountCreationManager accountCreationManager) : base(accountCreationManager)
    {
        // Complete resets the manager, so a later attempt starts from an empty state.
        CompleteAccountCreationCommand = new AsyncRelayCommand(Complete);
    }

    public string FailureMessage => AppResources.account_creation_failed_declined;

    public IAsyncRelayCommand CompleteAccountCreationCommand { get; }
}
