/*
 * Serves the user's accounts and their details, the actions each account allows, renaming, and
 * raising the fiscal ceiling through a two-step signing. GetAccounts always asks the server and
 * replaces the in-memory list. GetAccountsCached and the IBAN lookups reuse that list until
 * ClearCache empties it or another GetAccounts replaces it. The list is shared by every caller of
 * this instance, and a successful rename updates the matching entry in it.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Accounts.Details.Actions;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using DrameLix.Util;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Requests;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// The user's accounts (kept until ClearCache, so lists open at once), their details and the
/// fiscal ceiling of savings accounts.
/// </summary>
public class BankAccountService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IBankAccountController bankAccountController) : BaseService(platform, logHandler, installationProcessor, securityApi), IBankAccountService
{
    /// <summary>
    /// Null means nothing has been loaded, while an empty list is a loaded answer with no accounts.
    /// A failed fetch leaves the previous list in place.
    /// </summary>
    private List<BankAccountModel> _accounts;

    public void ClearCache()
    {
        _accounts = null;
    }

    /// <summary>
    /// The open accounts of the given categories (all categories when none is given), fetched anew.
    /// </summary>
    public async Task<IEnumerable<BankAccountModel>> GetAccounts(params BankAccountCategory[] categories)
    {
        // Always asks for all open accounts and filters them locally, so the cache holds every
        // category whatever the caller asked for.
        var response = await bankAccountController.GetBankAccounts(new GetBankAccountsRequest { InfoType = BankAccountInfoType.AllAccountsOpen });
        if (response?.ResultCode != QuaroNo.Response.GeneralResultCode.Success)
        {
            return [];
        }

        // A null list in a successful response is cached as empty, so later cached calls do not
        // fetch again.
        _accounts = response.BankAccounts ?? [];
        return Filter(_accounts, categories);
    }

    public async Task<IEnumerable<BankAccountModel>> GetAccountsCached(params BankAccountCategory[] categories)
    {
        // Once anything is loaded, even an empty list is served from memory: after a successful
        // GetAccounts, any category filter is applied to the stored list without a call.
        return _accounts == null ? await GetAccounts(categories) : Filter(_accounts, categories);
    }

    public async Task<BankAccountModel> GetAccountByIban(string iban)
    {
        // Returns null when no account matches.
        return (await GetAccountsByIbans([iban])).FirstOrDefault();
    }

    public async Task<IEnumerable<BankAccountModel>> GetAccountsByIbans(IEnumerable<string> ibans)
    {
        // Both sides are compared after UnformatIBAN, so two forms of an IBAN that it maps to the
        // same text match. Duplicate IBANs in the input collapse into one.
        var wanted = ibans.Select(UtilFormatting.UnformatIBAN).ToHashSet();
        var accounts = await GetAccountsCached();

        return accounts.Where(account => wanted.Contains(UtilFormatting.UnformatIBAN(account.BankAccountNumberIban))).ToList();
    }

    public async Task<ControllerResult<GetBankAccountDetailsResponse>> GetAccountDetails(string iban)
    {
        var response = await bankAccountController.GetBankAccountDetails(new GetBankAccountDetailsRequest { BankAccountNumber = iban });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// The actions the account's access rights allow, in the order the detail page shows them.
    /// </summary>
    public ICollection<AccountAction> GetAccountActions(BankAccountModel account)
    {
        // A null account or null rights give an empty list of actions.
        var rights = account?.AccessRights ?? [];
        var actions = new List<AccountAction>();

        void AddIf(BankAccountAccessRight right, AccountActionType type, string title, string icon)
        {
            if (rights.Contains(right))
            {
                actions.Add(new AccountAction(type, title, icon));
            }
        }

        // The order of these calls is the order of the actions. For example, rights for Statements
        // and TransferDebit give Transfer first, then Statements, whatever order the rights arrive
        // in.
        AddIf(BankAccountAccessRight.TransferDebit, AccountActionType.Transfer, AppResources.transfer_password_page_title, "icon_transfer");
        AddIf(BankAccountAccessRight.TransferRecurringOverview, AccountActionType.RecurringTransfers, AppResources.account_detail_action_recurring_transfers_list_page_title, "icon_recurring");
        AddIf(BankAccountAccessRight.DirectDebit, AccountActionType.DirectDebits, AppResources.account_detail_action_direct_debit_overview_page_title, "icon_direct_debit");
        AddIf(BankAccountAccessRight.CardsOverview, AccountActionType.Cards, AppResources.card_detail_action_pincode, "icon_card");
        AddIf(BankAccountAccessRight.Statements, AccountActionType.Statements, AppResources.account_detail_action_statements_confirm_page_title, "icon_statements");
        AddIf(BankAccountAccessRight.BankAccountDetails, AccountActionType.BankAccountDetails, AppResources.account_detail_action_bank_account_details_title, "icon_info");
        AddIf(BankAccountAccessRight.ConsentsOverview, AccountActionType.Consents, AppResources.account_detail_action_consents_consent_granted, "icon_consents");

        return actions;
    }

    public async Task<ControllerResult<ModifyBankAccountUserDescriptionResponse>> ModifyBankAccountUserDescription(string iban, string description)
    {
        var response = await bankAccountController.ModifyBankAccountUserDescription(new ModifyBankAccountUserDescriptionRequest { BankAccountNumber = iban, Description = description });
        var result = CreateControllerResult(response, response?.Message, response?.ResultCode);

        // The cached account shows the new description at once.
        var cached = _accounts?.FirstOrDefault(account => account.BankAccountNumberIban == iban);
        // The cache is matched on the exact IBAN string given and is updated only after a
        // successful call. With no cache or no match, only the server changes.
        if (!result.HasError && cached != null)
        {
            cached.UserDescription = description;
        }

        return result;
    }

    public Task<GetFiscalInfoResponse> GetFiscalCeilingInfo(string iban)
    {
        return bankAccountController.GetFiscalCeilingInfo(new GetFiscalInfoRequest { BankAccountNumber = iban });
    }

    public async Task<ControllerResult<RaiseFiscalCeilingSignStartResponse>> RaiseFiscalCeilingSignStart(string iban, decimal raisedAmount, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        var response = await bankAccountController.RaiseFiscalCeilingSignStart(new RaiseFiscalCeilingSignStartRequest
        {
            BankAccountNumber = iban,
            RaisedFiscalCeilingAmount = raisedAmount,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        // Runs before the result is built and whatever the result code is. It receives null when
        // there was no response.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<RaiseFiscalCeilingSignFinishResponse>> RaiseFiscalCeilingSignFinish(RaiseFiscalCeilingSignStartResponse signStartResponse, string pin, AuthenticationMethod authenticationMethod)
    {
        // The signature comes from the PIN and the start response's challenge and installation
        // file, so signStartResponse must not be null.
        var response = await bankAccountController.RaiseFiscalCeilingSignFinish(new RaiseFiscalCeilingSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    private static IEnumerable<BankAccountModel> Filter(IEnumerable<BankAccountModel> accounts, BankAccountCategory[] categories)
    {
        // Null or empty categories keep every account. Each call returns a new list, so callers
        // cannot add to or remove from the cache through it.
        return categories == null || categories.Length == 0 ? accounts.ToList() : accounts.Where(account => categories.Contains(account.Category)).ToList();
    }
}
