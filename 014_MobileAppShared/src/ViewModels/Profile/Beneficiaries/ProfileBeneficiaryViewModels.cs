/*
 * Backs the payee pages of the profile tab. The list page loads payees from the shared
 * IBeneficiaryManager and flattens them into letter headers and payees, or into search results.
 * Choosing a payee stores it in SelectedBeneficiary, which the detail and edit pages read. The
 * edit page treats a null selection as adding a payee, fills its fields once per visit and checks
 * them locally to enable confirming. The manager then validates the payee, and the service creates
 * or changes it with that validation's id. Deleting and starting a transfer on the detail page
 * also act on SelectedBeneficiary.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Transfer.To;
using MobileApp.Shared.Services;
using MobileApp.Shared.Utils;
using DrameLix.Util;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;

namespace MobileApp.Shared.ViewModels.Profile.Beneficiaries;

// The beneficiaries (payees) of the profile tab: the list, one payee's details, and adding
// or changing one.

/// <summary>
/// The payees under the first letter of their names; a search shows the payees whose name or
/// account holds the text. Choosing one opens it; adding one is offered where the subscription may
/// manage payees.
/// </summary>
public partial class ProfileBeneficiaryListViewModel : BaseViewModel
{
    /// <summary>
    /// The last loaded payees, kept so a search can filter them without fetching again; empty
    /// before the first load.
    /// </summary>
    private List<BeneficiaryModel> _beneficiaries = [];

    public ProfileBeneficiaryListViewModel(IBeneficiaryManager beneficiaryManager)
    {
        BeneficiaryManager = beneficiaryManager;
        SearchCommand = new RelayCommand(Filter);
        RefreshCommand = new AsyncRelayCommand(Load);
        // Adding depends on a manager flag, so its CanExecute is refreshed after each load.
        AddCommand = new AsyncRelayCommand(OnAdd, () => BeneficiaryManager.CanManageBeneficiaries);
        SelectionChangedCommand = new AsyncRelayCommand(OnSelect);
    }

    public IBeneficiaryManager BeneficiaryManager { get; }

    public IRelayCommand SearchCommand { get; }
    public IAsyncRelayCommand RefreshCommand { get; }
    public IAsyncRelayCommand AddCommand { get; }
    public IAsyncRelayCommand SelectionChangedCommand { get; }

    [ObservableProperty]
    public partial string Query { get; set; }

    /// <summary>
    /// Holds headers and payees mixed together, hence the object type.
    /// </summary>
    [ObservableProperty]
    public partial List<object> Items { get; set; } = [];

    [ObservableProperty]
    public partial object SelectedItem { get; set; }

    [ObservableProperty]
    public partial bool IsRefreshing { get; set; }

    [ObservableProperty]
    public partial bool IsFetchingBeneficiaries { get; set; }

    protected override Task OnAppearingAsync() => Load();

    private async Task Load()
    {
        IsFetchingBeneficiaries = true;
        try
        {
            _beneficiaries = await BeneficiaryManager.GetSepaBeneficiaries();
            // Add reads a manager flag, so its CanExecute is refreshed after each fetch.
            AddCommand.NotifyCanExecuteChanged();
            Filter();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
        finally
        {
            IsFetchingBeneficiaries = false;
            // Both flags are cleared whether the load succeeded or failed.
            IsRefreshing = false;
        }
    }

    /// <summary>
    /// Without a search: every payee under its letter. With one: the payees whose name or account
    /// number (spaces aside) holds it, under the search results heading.
    /// </summary>
    private void Filter()
    {
        var query = Query?.Trim();
        if (string.IsNullOrEmpty(query))
        {
            // Each group's header comes before its payees. For example, groups A with two payees
            // and B with one give A, payee, payee, B, payee.
            Items = Managers.BaseTransferManager.GroupBeneficiaries(_beneficiaries)
                .SelectMany(group => group.Cast<object>().Prepend(new BeneficiaryHeader(group.Key))).ToList();
            return;
        }

        // The search text with IBAN formatting removed, so "BE12 34" also matches an account
        // stored as "BE1234".
        var account = UtilFormatting.UnformatIBAN(query);
        // Name matches ignore case in the current culture; the account test is skipped when the
        // unformatted text is empty.
        var found = _beneficiaries.Where(beneficiary => (beneficiary.Name ?? string.Empty).Contains(query, StringComparison.CurrentCultureIgnoreCase)
                                                        || (account.Length > 0 && UtilFormatting.UnformatIBAN(beneficiary.BankAccountNumber).Contains(account, StringComparison.OrdinalIgnoreCase)));
        // Results have no letter headers, only one search results header, and that header appears
        // even when nothing matches.
        Items = found.Cast<object>().Prepend(new SearchResultsHeader(AppResources.profile_beneficiary_search_results)).ToList();
    }

    private Task OnAdd()
    {
        // A null selection makes the edit page open as a new payee.
        BeneficiaryManager.SelectedBeneficiary = null;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("ProfileBeneficiaryEditPage"));
    }

    private Task OnSelect()
    {
        if (SelectedItem is not BeneficiaryModel beneficiary)
        {
            return Task.CompletedTask;
        }

        // Clearing the selection lets the same payee be chosen again; if that fires this command
        // once more, the type check above returns at once.
        SelectedItem = null;
        BeneficiaryManager.SelectedBeneficiary = beneficiary;
        return ExecuteBlockingAsync(() => Shell.Current.GoToAsync("ProfileBeneficiaryDetailPage"));
    }
}

/// <summary>
/// One payee: its details and how its name matches the account (where the bank checks that), a
/// transfer to it, changing it, and deleting it after a confirmation.
/// </summary>
public class ProfileBeneficiaryDetailViewModel : BaseViewModel
{
    private readonly IBeneficiaryService _beneficiaryService;
    private readonly ITransferManager _transferManager;

    public ProfileBeneficiaryDetailViewModel(IBeneficiaryManager beneficiaryManager, IBeneficiaryService beneficiaryService, ITransferManager transferManager)
    {
        BeneficiaryManager = beneficiaryManager;
        _beneficiaryService = beneficiaryService;
        _transferManager = transferManager;
        DeleteCommand = new RelayCommand(OnDelete);
        EditCommand = new AsyncRelayCommand(() => ExecuteBlockingAsync(() => Shell.Current.GoToAsync("ProfileBeneficiaryEditPage")));
        TransferCommand = new AsyncRelayCommand(OnTransfer);
        BeneficiaryVerificationMoreInfoCommand = new AsyncRelayCommand(() => DisplayUtils.ShowPopup(AppResources.beneficiary_verification_info_title, AppResources.beneficiary_verification_info_description));
    }

    public IBeneficiaryManager BeneficiaryManager { get; }

    public IRelayCommand DeleteCommand { get; }
    public IAsyncRelayCommand EditCommand { get; }
    public IAsyncRelayCommand TransferCommand { get; }
    public IAsyncRelayCommand BeneficiaryVerificationMoreInfoCommand { get; }

    protected override async Task OnAppearingAsync()
    {
        var beneficiary = BeneficiaryManager.SelectedBeneficiary;
        if (beneficiary == null)
        {
            return;
        }

        try
        {
            // A failed check is only logged, so the details still show.
            await BeneficiaryManager.VerifyBeneficiary(beneficiary.Name, beneficiary.BankAccountNumber);
        }
        catch (Exception exception)
        {
            LogHandler.LogException(exception);
        }
    }

    private void OnDelete()
    {
        RequestBottomSheetConfirmation(AppResources.profile_beneficiary_delete_title, AppResources.profile_beneficiary_delete_description, async () =>
        {
            await ExecuteBlockingAsync(async () =>
            {
                // The payee is deleted by its account number; a null selection passes null.
                var result = await _beneficiaryService.DeleteBeneficiary(BeneficiaryManager.SelectedBeneficiary?.BankAccountNumber);
                if (result.HasError)
                {
                    await result.ShowControllerResultMessage();
                    return;
                }

                // The deleted payee is no longer selected when the page underneath appears.
                BeneficiaryManager.SelectedBeneficiary = null;
                await Shell.Current.GoToAsync("..");
            });
        }, confirmText: AppResources.profile_beneficiary_delete_accept);
    }

    /// <summary>
    /// A new transfer with this payee as the receiver.
    /// </summary>
    private Task OnTransfer() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            // The receiver is set only after Reset and Init have prepared the transfer.
            _transferManager.Reset();
            await _transferManager.Init();
            _transferManager.ToBeneficiary = BeneficiaryManager.SelectedBeneficiary;
            await Shell.Current.GoToAsync("TransferOverviewPage");
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });
}

/// <summary>
/// Adding a payee or changing the one chosen: its name, account (an IBAN, checked as it is typed),
/// BIC where the account is no IBAN, statement and address. The bank validates it, then stores it.
/// </summary>
public partial class ProfileBeneficiaryEditViewModel : BaseViewModel
{
    /// <summary>
    /// Caps the name: CanConfirm refuses longer names, and NameLength hands the cap to the page.
    /// </summary>
    public const int MaxNameLength = 70;

    /// <summary>
    /// Built on first use: maps the region display name of every specific culture to its two-letter
    /// ISO code. Many cultures share a region, and TryAdd keeps only the first entry per name.
    /// </summary>
    private static readonly Lazy<Dictionary<string, string>> CountryIsos = new(() =>
    {
        var countries = new Dictionary<string, string>();
        foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
        {
            try
            {
                var region = new RegionInfo(culture.Name);
                countries.TryAdd(region.DisplayName, region.TwoLetterISORegionName);
            }
            catch (ArgumentException)
            {
                // A culture without a region.
            }
        }

        return countries;
    });

    private readonly IBeneficiaryService _beneficiaryService;
    /// <summary>
    /// Makes the fields fill once per visit; Close clears it.
    /// </summary>
    private bool _prepared;

    public ProfileBeneficiaryEditViewModel(IBeneficiaryManager beneficiaryManager, IBeneficiaryService beneficiaryService)
    {
        BeneficiaryManager = beneficiaryManager;
        _beneficiaryService = beneficiaryService;
        CloseCommand = new AsyncRelayCommand(Close);
        ValidateAccountQueryCommand = new RelayCommand(ValidateAccountQuery);
        ResetAccountQueryValidationCommand = new RelayCommand(() => AccountQueryError = null);
        ToStatementCommand = new AsyncRelayCommand(OnToStatement);
        ConfirmCommand = new AsyncRelayCommand(OnConfirm, () => CanConfirm);
    }

    public IBeneficiaryManager BeneficiaryManager { get; }

    public IAsyncRelayCommand CloseCommand { get; }
    public IRelayCommand ValidateAccountQueryCommand { get; }
    public IRelayCommand ResetAccountQueryValidationCommand { get; }
    public IAsyncRelayCommand ToStatementCommand { get; }
    public IAsyncRelayCommand ConfirmCommand { get; }

    /// <summary>
    /// Decided only by whether a payee is selected; Add on the list clears the selection first.
    /// </summary>
    public bool IsNew => BeneficiaryManager.SelectedBeneficiary == null;

    public string Title => IsNew ? AppResources.profile_beneficiary_add_page_title : AppResources.profile_beneficiary_edit_page_title;

    public string ConfirmText => IsNew ? AppResources.profile_beneficiary_add_save : AppResources.profile_beneficiary_edit_save;

    public int NameLength => MaxNameLength;

    /// <summary>
    /// The sorted display names; OnConfirm maps a chosen name back to its code.
    /// </summary>
    public List<string> Countries => CountryIsos.Value.Keys.Order().ToList();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string NameQuery { get; set; }

    /// <summary>
    /// AccountQueryIso and CanConfirm are derived from this text, so their changes are raised with
    /// it.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AccountQueryIso), nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string MaskedAccountQuery { get; set; }

    [ObservableProperty]
    public partial string AccountQueryError { get; set; }

    [ObservableProperty]
    public partial string Bic { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string Street { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string PostalCode { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanConfirm))]
    [NotifyCanExecuteChangedFor(nameof(ConfirmCommand))]
    public partial string City { get; set; }

    [ObservableProperty]
    public partial string SelectedCountry { get; set; }

    /// <summary>
    /// The country of the account: the IBAN's first two letters.
    /// </summary>
    public string AccountQueryIso
    {
        get
        {
            var account = UtilFormatting.UnformatIBAN(MaskedAccountQuery ?? string.Empty);
            // For example, "be12 3456" gives "BE", while "12BE" or a single letter gives null.
            return account.Length >= 2 && char.IsLetter(account[0]) && char.IsLetter(account[1]) ? account[..2].ToUpperInvariant() : null;
        }
    }

    /// <summary>
    /// A name, a valid IBAN, and name and address of allowed characters only.
    /// </summary>
    public bool CanConfirm => !string.IsNullOrWhiteSpace(NameQuery) && NameQuery.Length <= MaxNameLength
                              && UtilFormatting.IsValidIBAN(UtilFormatting.UnformatIBAN(MaskedAccountQuery ?? string.Empty))
                              && Allowed(NameQuery, RegexConstants.BeneficiaryNameRegex) && Allowed(Street, RegexConstants.BeneficiaryStreetRegex)
                              && Allowed(PostalCode, RegexConstants.BeneficiaryPostalCodeRegex) && Allowed(City, RegexConstants.BeneficiaryCityRegex);

    protected override Task OnAppearingAsync()
    {
        if (_prepared)
        {
            return Task.CompletedTask;
        }

        // Filled once per edit: coming back from the statement keeps what was typed.
        _prepared = true;
        // A new payee starts from a fresh model.
        var beneficiary = BeneficiaryManager.SelectedBeneficiary ?? new BeneficiaryModel();
        NameQuery = beneficiary.Name;
        // The stored account is shown formatted; an empty one leaves the field empty.
        MaskedAccountQuery = string.IsNullOrEmpty(beneficiary.BankAccountNumber) ? null : UtilFormatting.FormatIBAN(beneficiary.BankAccountNumber, false);
        Bic = beneficiary.Bic;
        Street = beneficiary.Address;
        PostalCode = beneficiary.PostalCode;
        City = beneficiary.City;
        // An empty country becomes null, so no country shows as chosen.
        SelectedCountry = string.IsNullOrEmpty(beneficiary.Country) ? null : beneficiary.Country;
        // The statement lives in the manager, where OnToStatement and IsStatementValid work on it.
        BeneficiaryManager.Statement = beneficiary.DefaultStatement;
        AccountQueryError = null;
        // Title and ConfirmText follow IsNew, which raises no change of its own.
        OnPropertyChanged(nameof(Title));
        OnPropertyChanged(nameof(ConfirmText));
        return Task.CompletedTask;
    }

    /// <summary>
    /// An empty or null value counts as allowed, so the address fields may be left blank; any other
    /// value must match its pattern.
    /// </summary>
    private static bool Allowed(string value, string pattern) => string.IsNullOrEmpty(value) || Regex.IsMatch(value, pattern);

    private void ValidateAccountQuery()
    {
        var account = UtilFormatting.UnformatIBAN(MaskedAccountQuery ?? string.Empty);
        // An empty field is no error; only a non-empty invalid IBAN shows the message.
        AccountQueryError = account.Length == 0 || UtilFormatting.IsValidIBAN(account) ? null : AppResources.transfer_to_account_error_iban;
    }

    /// <summary>
    /// The statement is asked in a prompt; one that is not valid (a structured statement with wrong
    /// check digits, or characters a transfer cannot carry) is refused.
    /// </summary>
    private async Task OnToStatement()
    {
        // Cancelling the prompt returns null and changes nothing; an empty answer goes through the
        // check like any other.
        var statement = await Shell.Current.DisplayPromptAsync(AppResources.profile_beneficiary_edit_statement, null, initialValue: BeneficiaryManager.Statement);
        if (statement == null)
        {
            return;
        }

        var previous = BeneficiaryManager.Statement;
        // The new statement is set first because IsStatementValid checks the manager's own value;
        // a refused statement is put back.
        BeneficiaryManager.Statement = statement;
        if (!BeneficiaryManager.IsStatementValid())
        {
            BeneficiaryManager.Statement = previous;
            MessageHandler.Show(AppResources.general_oops, AppResources.transfer_statement_structured_statement_invalid, MessageWidgetType.ERROR);
        }
    }

    /// <summary>
    /// The bank validates the payee (a refusal is shown), then adds or changes it under that
    /// validation; the list is shown again.
    /// </summary>
    private Task OnConfirm() => ExecuteBlockingAsync(async () =>
    {
        try
        {
            // Fields not set below keep the values that Clone gives from the selected payee; a new
            // payee starts from a fresh model.
            var beneficiary = BeneficiaryManager.SelectedBeneficiary?.Clone() ?? new BeneficiaryModel();
            // CanConfirm required a valid IBAN, so the account is stored unformatted and always
            // marked as IBAN and SEPA.
            var account = UtilFormatting.UnformatIBAN(MaskedAccountQuery);
            beneficiary.Name = NameQuery.Trim();
            beneficiary.BankAccountNumber = account;
            beneficiary.IsIban = true;
            beneficiary.IsSepa = true;
            beneficiary.Bic = Bic ?? string.Empty;
            beneficiary.Address = Street ?? string.Empty;
            beneficiary.PostalCode = PostalCode ?? string.Empty;
            beneficiary.City = City ?? string.Empty;
            beneficiary.Country = SelectedCountry ?? string.Empty;
            // The code comes from the chosen country's name; with no country or an unknown name,
            // it comes from the IBAN's letters, else it is empty. For example, no country and
            // "NL91..." give "NL".
            beneficiary.CountryIso = SelectedCountry != null && CountryIsos.Value.TryGetValue(SelectedCountry, out var iso) ? iso : AccountQueryIso ?? string.Empty;
            beneficiary.DefaultStatement = BeneficiaryManager.Statement ?? string.Empty;
            beneficiary.DefaultStatementIsOgm = BeneficiaryManager.IsStructuredStatement;

            // On false, nothing is stored and the page stays open.
            if (!await BeneficiaryManager.ValidateBeneficiary(beneficiary))
            {
                return;
            }

            // The id from the validation answer goes along with the create or modify call; it is
            // null when the manager holds no response.
            var validationId = BeneficiaryManager.ValidateBeneficiaryResponse?.ValidationId;
            Models.Common.IControllerResult result = IsNew
                ? await _beneficiaryService.CreateBeneficiary(beneficiary, validationId)
                : await _beneficiaryService.ModifyBeneficiary(beneficiary, validationId);
            if (result.HasError)
            {
                await result.ShowControllerResultMessage();
                return;
            }

            // After a change the edited payee stays selected for the page underneath; after
            // adding, nothing is selected.
            BeneficiaryManager.SelectedBeneficiary = IsNew ? null : beneficiary;
            await Close();
        }
        catch (Exception exception)
        {
            HandleException(exception);
        }
    });

    private Task Close()
    {
        // Cleared so the next visit fills the fields again.
        _prepared = false;
        return Shell.Current.GoToAsync("..");
    }
}
