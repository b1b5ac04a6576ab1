/*
 * Signers for account actions, all following one pattern on top of BaseSigner. The caller first
 * calls Prepare, which only stores its arguments in fields. StartSigning then hands the base class
 * SignStart, a page title, an AuthenticationPageType and a lambda for the start response's
 * authentication modus. FinishSigning hands it the service's finish call, a success handler that
 * updates a manager or shows a confirmation, and SignStart once more. SignStart goes through
 * PerformSignStart, which supplies the installation file to the service's sign-start call and
 * stores the typed response in _signStartResponse through its callback, so a second Prepare
 * overwrites the fields of the first action.
 */
using MobileApp.Shared.Localization;
using MobileApp.Shared.Managers;
using MobileApp.Shared.Models.Accounts.Creation;
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Confirmation;
using MobileApp.Shared.Services;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Responses;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Responses;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Responses;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;

namespace MobileApp.Shared.Signers;

// The signers of account actions.

/// <summary>
/// Opening an account of the chosen type; the outcome goes to the account creation manager.
/// </summary>
public class AccountCreationSigner(IBankAccountCreationService bankAccountCreationService, IAccountCreationManager accountCreationManager, ISecurityApi securityApi)
    : BaseSigner, IAccountCreationSigner
{
    /// <summary>
    /// Set by Prepare and read by StartSigning and SignStart, so Prepare must be called first.
    /// </summary>
    private AccountType _accountType;
    /// <summary>
    /// Filled by SignStart's callback; FinishSigning and the modus lambda read it, so signing must
    /// already have started.
    /// </summary>
    private CreateBankAccountSignStartResponse _signStartResponse;

    public void Prepare(AccountType accountType)
    {
        _accountType = accountType;
    }

    /// <summary>
    /// The modus is passed as a lambda so that _signStartResponse is read when the base class calls
    /// it, not now, because SignStart has not run yet at this point.
    /// </summary>
    public override Task StartSigning() =>
        StartSigning(SignStart, _accountType.Name, AuthenticationPageType.RequestNewAccount, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => bankAccountCreationService.FinishSigningAccountCreation(_signStartResponse, authenticationMethod, pin), result =>
        {
            // Copies the outcome into the manager before the confirmation is shown; the account
            // number is null when no created account comes back.
            accountCreationManager.AccountNumber = result.Response.CreatedBankAccount?.BankAccountNumberIban;
            accountCreationManager.AccountStatus = result.Response.CreatedBankAccountStatus;
            accountCreationManager.PostCreationAction = result.Response.ActionAfterCreation;
            accountCreationManager.BankAccountsPerCategory = result.Response.BankAccountsPerCategory;

            // GetPostCreationPage is called after the assignments above, so it sees this result's
            // values in the manager.
            return ShowConfirmation(AppResources.account_creation_request_sent, AppResources.account_creation_request_sent_info, accountCreationManager.GetPostCreationPage());
        }, SignStart);

    /// <summary>
    /// The challenge covers only the account type's Type, which is also sent as the first argument.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => bankAccountCreationService.StartSigningAccountCreation(_accountType.Type, BaseService.CalculateChallenge(securityApi, _accountType.Type), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A third party's (PSD2) access to the listed accounts; the consent page then sends the user back.
/// </summary>
public class AisSigner(IXS2AService xs2aService, IPSD2Manager psd2Manager, ISecurityApi securityApi) : BaseSigner, IAisSigner
{
    private string _xs2aIdentifier;
    /// <summary>
    /// SignStart enumerates this list for the challenge, so it must be set by Prepare and must not
    /// be null.
    /// </summary>
    private List<XS2AAccountModel> _accounts;
    private AisSignStartResponse _signStartResponse;

    public void Prepare(string xs2aIdentifier, List<XS2AAccountModel> accounts)
    {
        _xs2aIdentifier = xs2aIdentifier;
        _accounts = accounts;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.account_action_consents, AuthenticationPageType.PSD2Account, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => xs2aService.AisSignFinish(_signStartResponse, authenticationMethod, pin), result =>
        {
            // The redirect is stored in the manager before ShowConfirmation is called.
            psd2Manager.Redirect = result.Response.RedirectDbpFullRedirectUri;
            return ShowConfirmation(AppResources.account_detail_action_consents_consent_granted, type: ConfirmationPageType.PSD2Account);
        }, SignStart);

    /// <summary>
    /// The challenge values are the identifier followed by every account number in list order; for
    /// identifier "X" with accounts "A1" and "A2" they are X, A1, A2. The collection expression
    /// spreads the numbers into one array.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => xs2aService.AisSignStart(_xs2aIdentifier, BaseService.CalculateChallenge(securityApi, [_xs2aIdentifier, .. _accounts.Select(account => account.BankAccountNumber)]), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// A payment a third party (PSD2) initiated; the consent page then sends the user back.
/// </summary>
public class PisSigner(IXS2AService xs2aService, IPSD2Manager psd2Manager, ISecurityApi securityApi) : BaseSigner, IPisSigner
{
    private string _xs2aIdentifier;
    /// <summary>
    /// May be null: SignStart reads it with ?. and then puts nulls into the challenge.
    /// </summary>
    private XS2APaymentModel _payment;
    private PisSignStartResponse _signStartResponse;

    public void Prepare(string xs2aIdentifier, XS2APaymentModel payment)
    {
        _xs2aIdentifier = xs2aIdentifier;
        _payment = payment;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.transfer_password_page_title, AuthenticationPageType.PSD2Payment, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => xs2aService.PisSignFinish(_signStartResponse, authenticationMethod, pin), result =>
        {
            psd2Manager.Redirect = result.Response.RedirectDbpFullRedirectUri;
            // Same order as in AisSigner, redirect first and then the confirmation, here with the
            // PSD2Payment page type.
            return ShowConfirmation(AppResources.transfer_confirmation_ready, type: ConfirmationPageType.PSD2Payment);
        }, SignStart);

    /// <summary>
    /// The challenge is the identifier, the creditor account number and the instructed amount, in
    /// that order.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => xs2aService.PisSignStart(_xs2aIdentifier, BaseService.CalculateChallenge(securityApi, _xs2aIdentifier, _payment?.CreditorBankAccountNumber, _payment?.InstructedAmount), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// The application to move accounts from another bank, under the id its validation gave.
/// </summary>
public class BankSwitchSigner(IBankSwitchService bankSwitchService, IBankSwitchManager bankSwitchManager, ISecurityApi securityApi) : BaseSigner, IBankSwitchSigner
{
    private BankSwitchApplicationModel _application;
    /// <summary>
    /// Goes into the sign-start request and also comes first in the challenge.
    /// </summary>
    private string _validationId;
    private CreateBankSwitchApplicationSignStartResponse _signStartResponse;

    public void Prepare(BankSwitchApplicationModel bankSwitchApplication, string validationId)
    {
        _application = bankSwitchApplication;
        _validationId = validationId;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.bank_switch_confirm, AuthenticationPageType.BankSwitch, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => bankSwitchService.CreateBankSwitchApplicationSignFinish(_signStartResponse, authenticationMethod, pin), _ =>
        {
            // On success, the manager's CancelBankSwitch runs before the confirmation; the finish
            // response itself is not read.
            bankSwitchManager.CancelBankSwitch();
            return ShowConfirmation(AppResources.bank_switch_status_success_header, AppResources.bank_switch_status_success);
        }, SignStart);

    /// <summary>
    /// Challenge order: validation id, then SelvezoBankAccountNumber, then OtherBankAccountNumber.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => bankSwitchService.CreateBankSwitchApplicationSignStart(_application, _validationId,
                BaseService.CalculateChallenge(securityApi, _validationId, _application.SelvezoBankAccountNumber, _application.OtherBankAccountNumber), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Refusing a direct debit (the next collection or all) or taking it back into use.
/// </summary>
public class DirectDebitSigner(IDirectDebitService directDebitService) : BaseSigner, IDirectDebitSigner
{
    /// <summary>
    /// Nullable: a null type counts as not refusing, both in ModifyType and in the titles below.
    /// </summary>
    private DirectDebitActionType? _type;
    private DirectDebitModel _directDebit;
    private DirectDebitRefusalStatus? _refuseStatus;
    private ModifyDirectDebitSignStartResponse _signStartResponse;

    public void Prepare(DirectDebitActionType? type, DirectDebitModel directDebit, DirectDebitRefusalStatus? refuseStatus)
    {
        _type = type;
        _directDebit = directDebit;
        _refuseStatus = refuseStatus;
    }

    /// <summary>
    /// Reactivating (or no action) lifts the refusal; refusing takes the next collection only or all.
    /// </summary>
    public ModifyDirectDebitType ModifyType => _type != DirectDebitActionType.Refuse
        ? ModifyDirectDebitType.None
        : _refuseStatus == DirectDebitRefusalStatus.RefuseNextOnly ? ModifyDirectDebitType.FirstIncoming : ModifyDirectDebitType.All;

    /// <summary>
    /// The title follows the same test as ModifyType: only Refuse gets the refuse title, and every
    /// other value, null included, gets the reactivate title.
    /// </summary>
    public override Task StartSigning() =>
        StartSigning(SignStart, _type == DirectDebitActionType.Refuse ? AppResources.account_detail_action_direct_debit_authentication_refuse : AppResources.account_detail_action_direct_debit_authentication_reactivate,
            AuthenticationPageType.DirectDebit, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => directDebitService.ModifyDirectDebitSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(_type == DirectDebitActionType.Refuse ? AppResources.account_detail_action_direct_debit_confirm_refuse : AppResources.account_detail_action_direct_debit_confirm_reactivate), SignStart);

    /// <summary>
    /// ModifyType is computed at sign start from the current fields: Refuse with a null status
    /// gives All, Refuse with RefuseNextOnly gives FirstIncoming, and any other type gives None. No
    /// client challenge is computed for this action.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => directDebitService.ModifyDirectDebitSignStart(_directDebit, ModifyType, file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Raising the fiscal ceiling of a savings account.
/// </summary>
public class RaiseFiscalCeilingSigner(IBankAccountService bankAccountService, ISecurityApi securityApi) : BaseSigner, IRaiseFiscalCeilingSigner
{
    private string _accountNumber;
    /// <summary>
    /// Sent as the amount and also, after the account number, in the challenge.
    /// </summary>
    private decimal _raisedAmount;
    private RaiseFiscalCeilingSignStartResponse _signStartResponse;

    public void Prepare(string accountNumber, decimal raisedAmount)
    {
        _accountNumber = accountNumber;
        _raisedAmount = raisedAmount;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.investment_adjust_fiscal_ceiling, AuthenticationPageType.InvestmentFiscalCeiling, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => bankAccountService.RaiseFiscalCeilingSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.investment_fiscal_ceiling_adjusted), SignStart);

    /// <summary>
    /// Challenge values: the account number, then the raised amount.
    /// </summary>
    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => bankAccountService.RaiseFiscalCeilingSignStart(_accountNumber, _raisedAmount, BaseService.CalculateChallenge(securityApi, _accountNumber, _raisedAmount), file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Cancelling a scheduled payment.
/// </summary>
public class ScheduledTransactionCancelSigner(ITransactionService transactionService) : BaseSigner, IScheduledTransactionCancelSigner
{
    /// <summary>
    /// The transaction to cancel; SignStart passes it whole to the service, with no client
    /// challenge.
    /// </summary>
    private Transaction _transaction;
    private DeleteTransactionInProgressSignStartResponse _signStartResponse;

    public void Prepare(Transaction transaction)
    {
        _transaction = transaction;
    }

    public override Task StartSigning() =>
        StartSigning(SignStart, AppResources.account_detail_cancel_transaction_password_page_title, AuthenticationPageType.CancelScheduledTransaction, () => _signStartResponse.AuthenticationModusPki);

    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) =>
        FinishSigning(() => transactionService.DeleteScheduledTransactionSignFinish(_signStartResponse, pin, authenticationMethod),
            _ => ShowConfirmation(AppResources.account_detail_cancel_transaction_confirm), SignStart);

    private Task<IControllerResult> SignStart() =>
        PerformSignStart(file => transactionService.DeleteScheduledTransactionSignStart(_transaction, file.InstallationFileName, file.InstallationFileByteArray),
            response => _signStartResponse = response);
}

/// <summary>
/// Creating, changing (also pausing and resuming) or deleting a standing order; all but deleting go
/// by the id of the validation that came before.
/// </summary>
public class RecurringTransferSigner(IRecurringTransferService recurringTransferService) : BaseSigner, IRecurringTransferSigner
{
    private RecurringTransferActionType? _actionType;
    private RecurringTransferModel _recurringTransfer;
    private ValidateRecurringTransferResponse _validationResponse;
    /// <summary>
    /// Held as object because it may be any of the create, modify or delete start responses;
    /// StartSigning and FinishSigning pick the case by pattern matching on its runtime type.
    /// </summary>
    private object _signStartResponse;

    public void Prepare(RecurringTransferActionType? actionType, RecurringTransferModel recurringTransfer, ValidateRecurringTransferResponse validationResponse)
    {
        _actionType = actionType;
        _recurringTransfer = recurringTransfer;
        _validationResponse = validationResponse;
    }

    /// <summary>
    /// When no known start response is stored, null included, the modus falls back to PreferPin.
    /// </summary>
    public override Task StartSigning() =>
        StartSigning(SignStart, Title, AuthenticationPageType.RecurringTransfer, () => _signStartResponse switch
        {
            CreateRecurringTransferSignStartResponse create => create.AuthenticationModusPki,
            ModifyRecurringTransferSignStartResponse modify => modify.AuthenticationModusPki,
            DeleteRecurringTransferSignStartResponse delete => delete.AuthenticationModusPki,
            _ => AuthenticationModus.PreferPin
        });

    /// <summary>
    /// The branch is chosen by the type of the stored response, not by _actionType. With no stored
    /// response nothing is finished and a completed task is returned, so no confirmation appears.
    /// </summary>
    public override Task FinishSigning(string pin, AuthenticationMethod authenticationMethod) => _signStartResponse switch
    {
        CreateRecurringTransferSignStartResponse create => FinishSigning(() => recurringTransferService.CreateRecurringTransferSignFinish(create, pin, authenticationMethod), _ => Confirm(), SignStart),
        ModifyRecurringTransferSignStartResponse modify => FinishSigning(() => recurringTransferService.ModifyRecurringTransferSignFinish(modify, pin, authenticationMethod), _ => Confirm(), SignStart),
        DeleteRecurringTransferSignStartResponse delete => FinishSigning(() => recurringTransferService.DeleteRecurringTransferSignFinish(delete, pin, authenticationMethod), _ => Confirm(), SignStart),
        _ => Task.CompletedTask
    };

    /// <summary>
    /// Create, null and any unlisted action get the create title; Confirm below picks its text the
    /// same way.
    /// </summary>
    private string Title => _actionType switch
    {
        RecurringTransferActionType.Delete => AppResources.account_detail_action_recurring_transfer_delete_sign_page_title,
        RecurringTransferActionType.Pause => AppResources.account_detail_action_recurring_transfer_pause_sign_page_title,
        RecurringTransferActionType.Resume => AppResources.account_detail_action_recurring_transfer_resume_sign_page_title,
        _ => AppResources.account_detail_action_recurring_transfer_create_sign_page_title
    };

    private Task Confirm() => ShowConfirmation(_actionType switch
    {
        RecurringTransferActionType.Delete => AppResources.account_detail_action_recurring_transfer_delete_confirmation,
        RecurringTransferActionType.Pause => AppResources.account_detail_action_recurring_transfer_pause_confirmation,
        RecurringTransferActionType.Resume => AppResources.account_detail_action_recurring_transfer_resume_confirmation,
        _ => AppResources.account_detail_action_recurring_transfer_create_confirmation
    });

    private Task<IControllerResult> SignStart()
    {
        // Uses the model from the validation response when there is one; otherwise it uses the
        // transfer given to Prepare, and validationId is null.
        var transfer = _validationResponse?.ValidatedRecurringTransfer ?? _recurringTransfer;
        var validationId = _validationResponse?.ValidationId;

        // Delete always sends _recurringTransfer without a validation id. Create or a null action
        // goes to create, and every other action, such as Pause or Resume, goes to modify with the
        // chosen transfer and the validation id.
        return _actionType switch
        {
            RecurringTransferActionType.Delete => PerformSignStart(file => recurringTransferService.DeleteRecurringTransferSignStart(_recurringTransfer, file.InstallationFileName, file.InstallationFileByteArray), response => _signStartResponse = response),
            RecurringTransferActionType.Create or null => PerformSignStart(file => recurringTransferService.CreateRecurringTransferSignStart(transfer, validationId, file.InstallationFileName, file.InstallationFileByteArray), response => _signStartResponse = response),
            _ => PerformSignStart(file => recurringTransferService.ModifyRecurringTransferSignStart(transfer, validationId, file.InstallationFileName, file.InstallationFileByteArray), response => _signStartResponse = response)
        };
    }
}
