using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.Services;
using DrameLix.Extensions;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;
using ZalriFen.Frontend.Shared.Modules.Contact.Models;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Models;

namespace MobileApp.Shared.Managers;

/// <summary>
/// Opening an account: the account types offered, the know-your-customer questions when
/// the bank needs them, the steps of the flow and what follows the creation.
/// </summary>
public partial class AccountCreationManager : ObservableObject, IAccountCreationManager
{
    /// <summary>
    /// Steps after the KYC questions: the conditions, the check of the data and the opening.
    /// </summary>
    public const int StepsAfterKyc = 3;

    private readonly IBankAccountCreationService _bankAccountCreationService;
    private readonly ISettingsService _settingsService;

    public AccountCreationManager(IBankAccountCreationService bankAccountCreationService, ISettingsService settingsService)
    {
        _bankAccountCreationService = bankAccountCreationService;
        _settingsService = settingsService;
        GoBackCommand = new AsyncRelayCommand(GoBack);
    }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(MaxProgress), nameof(StepTitle))]
    public partial bool IsKycRequired { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(StepTitle))]
    public partial int Progress { get; private set; }

    /// <summary>
    /// Five KYC questions (six with the sector of the occupation) when KYC is needed, then the rest.
    /// </summary>
    public int MaxProgress => (IsKycRequired ? KycStepCount : 0) + StepsAfterKyc;

    public string StepTitle => IsKycRequired && Progress < KycStepCount
        ? AppResources.account_creation_step_kyc
        : Progress < MaxProgress - 1 ? AppResources.account_creation_step_documents : AppResources.account_creation_step_open_account;

    [ObservableProperty]
    public partial KYC KYC { get; set; } = new();

    [ObservableProperty]
    public partial string AccountOwner { get; set; }

    [ObservableProperty]
    public partial string AccountOwnerFirstName { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<AccountType> AccountTypes { get; set; } = [];

    [ObservableProperty]
    public partial AccountType AccountType { get; set; }

    [ObservableProperty]
    public partial string AccountTerm { get; set; }

    [ObservableProperty]
    public partial string AccountNumber { get; set; }

    [ObservableProperty]
    public partial BankAccountCreationStatus? AccountStatus { get; set; }

    [ObservableProperty]
    public partial string AddressLine1 { get; set; }

    [ObservableProperty]
    public partial string AddressLine2 { get; set; }

    [ObservableProperty]
    public partial OfficeInfoModel CardOffice { get; set; }

    [ObservableProperty]
    public partial List<BankAccountCategory> AllowedBankAccountCategories { get; set; } = [];

    [ObservableProperty]
    public partial Dictionary<BankAccountCategory, int> BankAccountsPerCategory { get; set; } = new();

    [ObservableProperty]
    public partial IBankAccountCreationAction PostCreationAction { get; set; }

    public IAsyncRelayCommand GoBackCommand { get; }

    private int KycStepCount => HasSectorStep() ? 6 : 5;

    public async Task InitCustomerInfo()
    {
        var customer = (await _settingsService.GetCustomerInfo())?.CustomerInfo;
        if (customer == null)
        {
            return;
        }

        AccountOwnerFirstName = customer.Name;
        AccountOwner = $"{customer.Name} {customer.LastName}".Trim();
        AddressLine1 = string.Join(" ", new[] { customer.Street, customer.StreetNumber, customer.Bus }.Where(part => !string.IsNullOrWhiteSpace(part)));
        AddressLine2 = string.Join(" ", new[] { customer.ZipCode, customer.Residence }.Where(part => !string.IsNullOrWhiteSpace(part)));
    }

    /// <summary>
    /// The types the user may open, in the bank's order, narrowed to the allowed categories (or to
    /// the one asked for).
    /// </summary>
    public async Task InitAccountTypes(BankAccountCategory? allowedCategory = null)
    {
        var allowed = await _bankAccountCreationService.GetAccountTypes();
        if (allowed.HasError)
        {
            AccountTypes = [];
            return;
        }

        var categories = allowedCategory != null ? [allowedCategory.Value] : AllowedBankAccountCategories is { Count: > 0 } ? AllowedBankAccountCategories : null;
        var carousel = await _bankAccountCreationService.GetCarouselInfo((allowed.Response.AllowedTypes ?? []).Select(type => type.Type), categories);

        IsKycRequired = carousel?.IsKycRequired ?? false;
        AccountTypes = new ObservableCollection<AccountType>((carousel?.BankaccountCreationInfos ?? [])
            .Where(info => categories == null || categories.Contains(info.Category))
            .OrderBy(info => info.SequenceNumber)
            .Select(info => new AccountType(info)));
    }

    public void UpdateProgress(bool forward = true)
    {
        Progress = Math.Clamp(Progress + (forward ? 1 : -1), 0, MaxProgress);
    }

    /// <summary>
    /// The occupation asks for its sector, free profession or company number.
    /// </summary>
    public bool HasSectorStep()
    {
        return KYC?.Occupation is OccupationModel { IsSectorRequired: true } or OccupationModel { IsFreeProfessionRequired: true } or OccupationModel { IsCompanyNumberRequired: true };
    }

    /// <summary>
    /// The page after the creation: what the server proposes next (a bank switch, a standing order,
    /// another account), else a card for an account that takes one, else the end of the flow.
    /// </summary>
    public string GetPostCreationPage()
    {
        return PostCreationAction switch
        {
            BankAccountCreationActionAskForBankSwitchModel => "AccountCreationBankSwitchRequestPage",
            BankAccountCreationActionAskToCreateRecurringTransferModel => "AccountCreationRecurringTransferRequestPage",
            BankAccountCreationActionAskToCreateAdditionalBankAccountModel => "AccountCreationCheckingRequestPage",
            _ when AccountType?.IsCardApplicationAllowed == true => "AccountCreationCardRequestPage",
            _ => "AccountCreationCompletedPage"
        };
    }

    private Task GoBack()
    {
        UpdateProgress(false);
        return this.GetDispatcher().DispatchAsync(() => Shell.Current.GoToAsync(".."));
    }

    public void Reset()
    {
        IsKycRequired = false;
        Progress = 0;
        KYC = new KYC();
        AccountTypes = [];
        AccountType = null;
        AccountTerm = null;
        AccountNumber = null;
        AccountStatus = null;
        CardOffice = null;
        AllowedBankAccountCategories = [];
        BankAccountsPerCategory = new();
        PostCreationAction = null;
    }
}
