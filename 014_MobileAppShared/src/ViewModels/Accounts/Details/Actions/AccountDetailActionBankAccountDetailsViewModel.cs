/*
 * Shows the selected account's holder, its mandate holders and its third-party clause, all read
 * from the shared account detail manager, and lets the user rename the account. OnAppearingAsync
 * loads the details first, then raises change notifications for every derived property, because
 * these read the manager on each access and keep no values of their own. A rename goes from a
 * prompt into ModifyUserDescription, which trims and checks the text, sends it to the bank account
 * service with the account's IBAN, and on success writes the new name into both the selected
 * account and the loaded details. After every confirmed prompt the account manager's Initialized
 * flag is cleared.
 */
using CommunityToolkit.Mvvm.Input;
using DrameLix.Util;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Details;
using MobileApp.Shared.Services;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace MobileApp.Shared.ViewModels.Accounts.Details.Actions;

/// <summary>
/// The details of an account: holder, type, opening date, the people with a mandate and a
/// third-party clause; its own name can be changed.
/// </summary>
public class AccountDetailActionBankAccountDetailsViewModel : BaseViewModel
{
    /// <summary>
    /// The prompt already caps typing at this length, so the check in ModifyUserDescription only
    /// rejects longer text passed in by other callers.
    /// </summary>
    public const int MaxDescriptionLength = 30;

    private readonly IBankAccountService _bankAccountService;

    public AccountDetailActionBankAccountDetailsViewModel(IAccountDetailManager accountDetailManager, IBankAccountService bankAccountService, IAccountManager accountManager)
    {
        AccountDetailManager = accountDetailManager;
        _bankAccountService = bankAccountService;
        // Cancelling the prompt returns null and changes nothing, while an empty answer still goes
        // through as a reset to the type's name. The command can run only while the selected
        // account allows renaming, and OnAppearingAsync re-evaluates that once the details are
        // loaded.
        ModifyUserDescriptionCommand = new AsyncRelayCommand(async () =>
        {
            var description = await Shell.Current.DisplayPromptAsync(AppResources.account_detail_action_bank_account_details_title, null,
                initialValue: AccountDetailManager.SelectedAccount?.UserDescription, maxLength: MaxDescriptionLength);
            if (description != null)
            {
                await ModifyUserDescription(description);
                // Cleared after every confirmed prompt, whether or not the service accepted the
                // name.
                accountManager.Initialized = false;
            }
        }, () => AccountDetailManager.SelectedAccount?.IsUserDescriptionModifiable == true);
        // Shows the clause text in a bottom sheet, which CloseThirdPartyClauseInfoCommand
        // dismisses.
        OpenThirdPartyClauseInfoCommand = new RelayCommand(() => RequestBottomSheetConfirmation(AppResources.card_detail_third_party_clause_title, AppResources.card_detail_third_party_clause_information, null));
        CloseThirdPartyClauseInfoCommand = new AsyncRelayCommand(() => CloseBottomSheet());
        ViewFaqCommand = new AsyncRelayCommand(() => Open(AppResources.general_mobile_url));
        ViewMyOfficesCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("OfficeListPage")));
    }

    public IAccountDetailManager AccountDetailManager { get; }

    /// <summary>
    /// This is null until the details are loaded, and so are the other derived properties below.
    /// </summary>
    public string Holder => AccountDetailManager.AccountDetails?.BankAccount?.NameHolder;

    /// <summary>
    /// Each mandate's first and last name are joined and trimmed, so a missing part leaves no stray
    /// space. No mandates, or no details yet, gives an empty list, and a new list is built on every
    /// read.
    /// </summary>
    public List<Holder> HoldersList => (AccountDetailManager.AccountDetails?.Mandates ?? [])
        .Select(mandate => new Holder($"{mandate.FirstName} {mandate.LastName}".Trim(), mandate.MandateDescription)).ToList();

    /// <summary>
    /// The people with a mandate, when the bank shows them.
    /// </summary>
    public string MandateHolders => AccountDetailManager.AccountDetails?.ShowMandateHolders == true ? string.Join(", ", HoldersList.Select(holder => holder.Name)) : null;

    public BankAccountThirdPartyClauseModel ThirdPartyClause => AccountDetailManager.AccountDetails?.ThirdPartyClause;

    public IAsyncRelayCommand ModifyUserDescriptionCommand { get; }
    public IRelayCommand OpenThirdPartyClauseInfoCommand { get; }
    public IAsyncRelayCommand CloseThirdPartyClauseInfoCommand { get; }
    public IAsyncRelayCommand ViewFaqCommand { get; }
    public IAsyncRelayCommand ViewMyOfficesCommand { get; }

    /// <summary>
    /// Load failures are shown or handled here, and the notifications below still run, so the page
    /// shows whatever the manager now holds.
    /// </summary>
    protected override async Task OnAppearingAsync()
    {
        try
        {
            await AccountDetailManager.InitAccountDetails();
            if (AccountDetailManager.AccountDetailsResult?.HasError == true)
            {
                MessageHandler.Show(AccountDetailManager.AccountDetailsResult);
            }
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }

        // These properties are computed from the manager on each read, so the view only sees new
        // values after these notifications.
        foreach (var name in new[] { nameof(Holder), nameof(HoldersList), nameof(MandateHolders), nameof(ThirdPartyClause) })
        {
            OnPropertyChanged(name);
        }

        // The rename command's CanExecute depends on the selected account, which may only be known
        // now.
        ModifyUserDescriptionCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// A name of at most MaxDescriptionLength characters; empty gives the account its type's name back.
    /// </summary>
    public Task ModifyUserDescription(string description) => ExecuteBlockingAsync(async () =>
    {
        // Trimmed first, so text with spaces before and after is stored without them, and only the
        // trimmed length counts against MaxDescriptionLength.
        description = description.Trim();
        if (description.Length > MaxDescriptionLength)
        {
            MessageHandler.Show(null, $"{AppResources.general_max} {MaxDescriptionLength}", MessageWidgetType.ERROR);
            return;
        }

        var account = AccountDetailManager.SelectedAccount;
        // The account is identified by its IBAN. On an error the message is shown and neither copy
        // of the name is touched.
        var result = await _bankAccountService.ModifyBankAccountUserDescription(account.BankAccountNumberIban, description);
        if (result.HasError)
        {
            MessageHandler.Show(result);
            return;
        }

        // The selected account and the loaded details each hold their own copy of the name, so
        // both are updated.
        account.UserDescription = description;
        if (AccountDetailManager.AccountDetails?.BankAccount != null)
        {
            AccountDetailManager.AccountDetails.BankAccount.UserDescription = description;
        }

        // Clears any earlier error message. The notification on AccountDetailManager lets bindings
        // that go through it read the new name.
        MessageHandler.Hide();
        OnPropertyChanged(nameof(AccountDetailManager));
    });

    /// <summary>
    /// Failures to open the browser go to HandleException and are not passed back to the caller.
    /// </summary>
    private async Task Open(string url)
    {
        try
        {
            await Browser.Default.OpenAsync(url);
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    }
}
