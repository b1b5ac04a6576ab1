/*
 * Keeps the state of the payment flows between their pages: the statement, the payees and their
 * name check, a one-off SEPA transfer, a standing order and its period, and the list of stored
 * transfers. StatementManager checks the statement, and BeneficiaryManager calls the beneficiary
 * service and caches the name check. BaseTransferManager adds the accounts, receiver and amount
 * that TransferManager and RecurringTransferManager share; each of these loads its choices in Init
 * from its own service. A transfer goes through Init, Validate, CheckTransfer and then
 * InitiateSigning, handing server ids from one call to the next in private fields. A standing
 * order goes through Init, Validate and ValidateRecurringTransfer. Every class clears its own
 * state in Reset, and derived classes call the base Reset first.
 */
using System.Text.RegularExpressions;
using CommunityToolkit.Mvvm.ComponentModel;
using MobileApp.Shared.Configuration;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Accounts.Details.Actions.RecurringTransfers;
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.ScaSigning;
using MobileApp.Shared.Models.Transfer.StoredTransfer;
using MobileApp.Shared.Models.Transfer.Steps;
using MobileApp.Shared.Mvvm;
using MobileApp.Shared.Processors;
using MobileApp.Shared.Services;
using MobileApp.Shared.Signers;
using MobileApp.Shared.Utils;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;

namespace MobileApp.Shared.Managers;

/// <summary>
/// The statement (communication) of a transfer; a Belgian structured statement
/// (+++123/4567/89012+++) is recognised by its check digits.
/// </summary>
public abstract partial class StatementManager : ObservableObject, IStatementManager
{
    /// <summary>
    /// The longest free statement a SEPA transfer carries.
    /// </summary>
    public const int MaxStatementLength = 140;

    /// <summary>
    /// NotifyPropertyChangedFor makes each change of Statement also announce IsStructuredStatement,
    /// which has no field of its own and is computed from Statement on every read.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsStructuredStatement))]
    public partial string Statement { get; set; }

    public bool IsStructuredStatement => UtilFormatting.IsOGM(Statement);

    /// <summary>
    /// Empty, a structured statement, or free text of allowed characters and length.
    /// </summary>
    public bool IsStatementValid()
    {
        // Null or empty counts as valid, so the statement is optional. A structured statement
        // passes regardless of length or pattern. Only free text is held to 140 characters and the
        // allowed-character pattern, so a 141-character free text fails.
        return string.IsNullOrEmpty(Statement) || IsStructuredStatement
               || (Statement.Length <= MaxStatementLength && Regex.IsMatch(Statement, RegexConstants.FreeStatementRegex));
    }

    public virtual void Reset()
    {
        Statement = null;
    }
}

/// <summary>
/// The beneficiaries (payees) and the check of a payee's name against the account
/// (verification of payee); a doubtful outcome warns before the action goes on.
/// </summary>
public partial class BeneficiaryManager(IBeneficiaryService beneficiaryService) : StatementManager, IBeneficiaryManager
{
    /// <summary>
    /// The flag is read from preferences on every access, so a changed flag takes effect on the
    /// next call.
    /// </summary>
    public bool IsVerificationOfPayeeEnabled => PreferencesUtils.GetBool(AppConstants.FEATURE_FLAG_VERIFICATION_OF_PAYEE);

    [ObservableProperty]
    public partial bool CanManageBeneficiaries { get; set; }

    [ObservableProperty]
    public partial string LastVerifiedBeneficiary { get; set; }

    [ObservableProperty]
    public partial ValidateBeneficiaryResponse ValidateBeneficiaryResponse { get; set; }

    [ObservableProperty]
    public partial BeneficiaryModel SelectedBeneficiary { get; set; }

    [ObservableProperty]
    public partial BeneficiaryVerificationModel BeneficiaryVerification { get; set; }

    [ObservableProperty]
    public partial IInteraction OpenBeneficiaryVerificationWarningInteraction { get; set; } = new Interaction();

    public async Task<List<BeneficiaryModel>> GetSepaBeneficiaries()
    {
        var response = await beneficiaryService.GetSepaBeneficiaries();
        // A null response, or any result other than Success, yields an empty list and leaves
        // CanManageBeneficiaries at its previous value.
        if (response?.ResultCode != QuaroNo.Response.GeneralResultCode.Success)
        {
            return [];
        }

        CanManageBeneficiaries = response.CanManageBeneficiaries;
        // A successful response without a list still returns an empty list, never null.
        return response.Beneficiaries ?? [];
    }

    public async Task<bool> ValidateBeneficiary(BeneficiaryModel beneficiary)
    {
        var result = await beneficiaryService.ValidateBeneficiary(beneficiary);
        // The response is kept even when the call failed, so its details stay readable after the
        // error message is shown.
        ValidateBeneficiaryResponse = result.Response;
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
        }

        return !result.HasError;
    }

    /// <summary>
    /// Checks the name against the account (only where the bank offers it); the same name and account
    /// are not checked twice in a row.
    /// </summary>
    public async Task VerifyBeneficiary(string name, string bankAccountNumber)
    {
        if (!IsVerificationOfPayeeEnabled)
        {
            // With the feature off, any earlier result is dropped, so CheckTransfer and
            // ValidateRecurringTransfer send a null verification id. LastVerifiedBeneficiary is
            // kept.
            BeneficiaryVerification = null;
            return;
        }

        // The key joins the name exactly as typed with the account number passed through
        // UnformatIBAN. Two spellings of an account that it maps to one value share a key, while a
        // change of case in the name gives a new key and a new check.
        var key = $"{name}|{UtilFormatting.UnformatIBAN(bankAccountNumber)}";
        // The cached result is reused only when it exists; after a null result, the same name and
        // account are checked again.
        if (key == LastVerifiedBeneficiary && BeneficiaryVerification != null)
        {
            return;
        }

        BeneficiaryVerification = await beneficiaryService.VerifyBeneficiary(name, bankAccountNumber);
        // The key is stored only after the call returns. If the service call throws, both the
        // previous key and the previous result stay.
        LastVerifiedBeneficiary = key;
    }

    /// <summary>
    /// Runs the action at once when every verification matched (or there is none); otherwise the
    /// warning is opened with the action to run when the user goes on.
    /// </summary>
    public void ExecuteWithBeneficiaryVerificationWarning(Action action, IEnumerable<BeneficiaryVerificationModel> verifications = null)
    {
        // Without an explicit list, the current BeneficiaryVerification is checked. Null entries
        // are dropped, so having no verification at all leaves an empty list; All is then true and
        // the action runs.
        var checks = (verifications ?? [BeneficiaryVerification]).Where(verification => verification != null).ToList();
        // For example, [VopMatch, null] runs the action at once, while [VopMatch, any other
        // status] opens the warning instead.
        if (checks.All(verification => verification.Status == BeneficiaryVerificationStatus.VopMatch))
        {
            action();
            return;
        }

        // The action is passed as the interaction's argument; whether it runs is up to whatever
        // handles the interaction.
        OpenBeneficiaryVerificationWarningInteraction.Invoke(action);
    }

    public override void Reset()
    {
        base.Reset();
        CanManageBeneficiaries = false;
        LastVerifiedBeneficiary = null;
        ValidateBeneficiaryResponse = null;
        SelectedBeneficiary = null;
        BeneficiaryVerification = null;
    }
}

/// <summary>
/// What a transfer and a standing order share: the accounts to send from and to, the beneficiaries,
/// the receiver picked and the amount.
/// </summary>
public abstract partial class BaseTransferManager(IBeneficiaryManager beneficiaryManager) : StatementManager, IBaseTransferManager
{
    [ObservableProperty]
    public partial IBeneficiaryManager BeneficiaryManager { get; set; } = beneficiaryManager;

    [ObservableProperty]
    public partial bool Initialized { get; set; }

    [ObservableProperty]
    public partial ObservableCollection<BankAccountModel> FromAccounts { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<BankAccountModel> ToAccounts { get; set; } = [];

    [ObservableProperty]
    public partial ObservableCollection<IGrouping<string, BeneficiaryModel>> Beneficiaries { get; set; } = [];

    [ObservableProperty]
    public partial BankAccountModel FromAccount { get; set; }

    [ObservableProperty]
    public partial BankAccountModel ToAccount { get; set; }

    [ObservableProperty]
    public partial BeneficiaryModel ToBeneficiary { get; set; }

    [ObservableProperty]
    public partial BeneficiaryModel ToUnknown { get; set; }

    [ObservableProperty]
    public partial bool ShouldSaveUnknown { get; set; }

    [ObservableProperty]
    public partial decimal Amount { get; set; }

    /// <summary>
    /// Each flow loads its own accounts, beneficiaries and date bounds, and sets Initialized to
    /// true only when that load succeeds.
    /// </summary>
    public abstract Task Init();

    /// <summary>
    /// The receiver's account: an own account, a beneficiary or one typed in.
    /// </summary>
    public string ToAccountNumber => ToAccount?.BankAccountNumberIban ?? ToBeneficiary?.BankAccountNumber ?? ToUnknown?.BankAccountNumber;

    /// <summary>
    /// Grouped under the first letter of the name, alphabetically.
    /// </summary>
    public static ObservableCollection<IGrouping<string, BeneficiaryModel>> GroupBeneficiaries(IEnumerable<BeneficiaryModel> beneficiaries)
    {
        // Sorting comes before grouping because GroupBy keeps the order in which keys first
        // appear, so groups come out alphabetically and each keeps its names sorted. The key is
        // the first character upper-cased, so "anna" and "Anton" share group "A". A null or empty
        // name goes under "#", and because such names sort first, that group comes first.
        return new ObservableCollection<IGrouping<string, BeneficiaryModel>>((beneficiaries ?? [])
            .OrderBy(beneficiary => beneficiary.Name, StringComparer.CurrentCultureIgnoreCase)
            .GroupBy(beneficiary => string.IsNullOrEmpty(beneficiary.Name) ? "#" : beneficiary.Name.Substring(0, 1).ToUpperInvariant()));
    }

    /// <summary>
    /// A sender, a receiver other than the sender, and a valid statement.
    /// </summary>
    protected bool ValidateParties()
    {
        // Both numbers pass through UnformatIBAN before the comparison, so sending to the sender's
        // own account fails even when the two are written differently in a way UnformatIBAN
        // removes.
        return FromAccount != null && !string.IsNullOrEmpty(ToAccountNumber)
               && UtilFormatting.UnformatIBAN(ToAccountNumber) != UtilFormatting.UnformatIBAN(FromAccount.BankAccountNumberIban)
               && IsStatementValid();
    }

    public override void Reset()
    {
        base.Reset();
        Initialized = false;
        // New empty collections replace the old ones rather than being cleared, so bindings get a
        // property change notification.
        FromAccounts = [];
        ToAccounts = [];
        Beneficiaries = [];
        FromAccount = null;
        ToAccount = null;
        ToBeneficiary = null;
        ToUnknown = null;
        ShouldSaveUnknown = false;
        Amount = 0;
    }
}

/// <summary>
/// A SEPA transfer: entered, checked and stored by the server, then signed (with strong
/// customer authentication where the bank asks for it) or kept for later.
/// </summary>
public partial class TransferManager(ITransferService transferService, IBeneficiaryManager beneficiaryManager, IScaSignProcessor scaSignProcessor,
#pragma warning disable CS0618
    ITransferSigner transferSigner)
#pragma warning restore CS0618
    : BaseTransferManager(beneficiaryManager), ITransferManager
{
    /// <summary>
    /// Set by CheckTransfer from the server's answer and sent by StoreTransferSepa. It is null
    /// after a failed check.
    /// </summary>
    private string _transferHashedId;
    /// <summary>
    /// Set by StoreTransferSepa and read by GetStoredTransfer. Null means nothing has been stored
    /// in this flow.
    /// </summary>
    private string _storedTransferHashedId;

    [ObservableProperty]
    public partial DateTime? ExecutionDate { get; set; }

    [ObservableProperty]
    public partial DateTime ExecutionDateMin { get; set; }

    [ObservableProperty]
    public partial DateTime ExecutionDateMax { get; set; }

    [ObservableProperty]
    public partial bool SaveTransferForLater { get; set; }

    [ObservableProperty]
    public partial bool CanStartNewTransfer { get; set; } = true;

    [ObservableProperty]
    public partial bool IsTransferFinished { get; set; }

    [ObservableProperty]
    public partial Dictionary<string, StoredTransferSigningStatus> StoredTransferSigningStatuses { get; set; } = new();

    public override async Task Init()
    {
        // On failure, the message is shown and the lists, bounds and Initialized keep their
        // earlier values.
        var result = await transferService.StartTransferSepa();
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        FromAccounts = new ObservableCollection<BankAccountModel>(result.Response.BankAccountsDebit ?? []);
        ToAccounts = new ObservableCollection<BankAccountModel>(result.Response.BankAccountsCredit ?? []);
        Beneficiaries = GroupBeneficiaries(result.Response.Beneficiaries);
        ExecutionDateMin = result.Response.ExecutionDateMin;
        ExecutionDateMax = result.Response.ExecutionDateMax;
        // An account already picked is kept across a reload. Otherwise the first debit account is
        // preselected, or null when there is none.
        FromAccount ??= FromAccounts.FirstOrDefault();
        Initialized = true;
    }

    /// <summary>
    /// A sender and another receiver, a positive amount, a valid statement and an execution date
    /// (when set) the bank allows.
    /// </summary>
    public bool Validate()
    {
        // Only the dates are compared, so any time on the last allowed day passes. With no date
        // set, the bounds are skipped and CreateTransfer uses today.
        return ValidateParties() && Amount > 0
               && (ExecutionDate == null || (ExecutionDate.Value.Date >= ExecutionDateMin.Date && ExecutionDate.Value.Date <= ExecutionDateMax.Date));
    }

    public async Task<IControllerResult> CheckTransfer()
    {
        // The transfer is built fresh from the current fields on every call. The beneficiary kind
        // and the verification id, which is null when no check was made, go with it.
        var result = await transferService.CheckTransferSepa(CreateTransfer(), BeneficiaryType, BeneficiaryManager?.BeneficiaryVerification?.HashedId);
        // A failed check clears the id, so a following StoreTransferSepa cannot send the id from
        // an earlier check.
        _transferHashedId = result.HasError ? null : result.Response.TransferHashedId;
        return result;
    }

    public async Task DeleteEditingTransfer(string editingTransferHashedId)
    {
        var result = await transferService.DeleteStoredTransfers(editingTransferHashedId);
        // The result goes to ShowControllerResultMessage whether or not the delete failed.
        await result.ShowControllerResultMessage();
    }

    /// <summary>
    /// Stores the transfer, then signs it (or, when kept for later, only stores it).
    /// </summary>
    public async Task InitiateSigning()
    {
        // A successful CheckTransfer must come first, because storing sends _transferHashedId.
        var stored = await StoreTransferSepa();
        if (stored.HasError)
        {
            await stored.ShowControllerResultMessage();
            return;
        }

        // From this point, CanStartNewTransfer stays false unless the transfer is only saved;
        // Reset sets it back to true.
        CanStartNewTransfer = false;
        // A transfer saved for later is stored but not signed now, and the flow ends here.
        if (SaveTransferForLater)
        {
            IsTransferFinished = true;
            CanStartNewTransfer = true;
            return;
        }

        var storedTransfer = await GetStoredTransfer();
        if (storedTransfer == null || storedTransfer.HasError)
        {
            await storedTransfer.ShowControllerResultMessage();
            return;
        }

        // With strong customer authentication on, the stored transfer is signed as a one-item
        // list. Otherwise ITransferSigner is prepared with it and started.
        if (scaSignProcessor.IsScaSigningEnabled())
        {
            await scaSignProcessor.InitiateSigning(ScaSignType.Transfer, new StoredTransfersSignObject([storedTransfer.Transfer]));
        }
        else
        {
            transferSigner.Prepare(storedTransfer.Transfer);
            await transferSigner.StartSigning();
        }

        // This is set only after the signing call has returned.
        IsTransferFinished = true;
    }

    public async Task<ControllerResult<StoreTransferSepaResponse>> StoreTransferSepa()
    {
        // The second argument is always null here. The beneficiary sent is ToUnknown for a
        // typed-in receiver and ToBeneficiary in every other case.
        var result = await transferService.StoreTransferSepa(_transferHashedId, null, BeneficiaryType, ShouldSaveUnknown,
            BeneficiaryType == BeneficiaryType.CustomEntry ? ToUnknown : ToBeneficiary, SaveTransferForLater);
        _storedTransferHashedId = result.HasError ? null : result.Response.StoredTransferHashedId;
        return result;
    }

    public async Task<GetStoredTransferResult> GetStoredTransfer()
    {
        // Without a stored id, this returns null without calling the service.
        return _storedTransferHashedId == null ? null : await transferService.GetStoredTransfer(_storedTransferHashedId);
    }

    /// <summary>
    /// An own account wins over a beneficiary, which wins over a typed-in receiver. This is the
    /// same order ToAccountNumber uses, so the kind always matches the account number sent.
    /// </summary>
    private BeneficiaryType BeneficiaryType => ToAccount != null ? BeneficiaryType.OwnBankAccount : ToBeneficiary != null ? BeneficiaryType.Directory : BeneficiaryType.CustomEntry;

    /// <summary>
    /// The transfer as entered; without an execution date it goes today.
    /// </summary>
    public TransferSepaModel CreateTransfer()
    {
        // Address fields always come from ToBeneficiary or, failing that, ToUnknown, even when an
        // own account is the receiver. The name prefers the own account's holder.
        var beneficiary = ToBeneficiary ?? ToUnknown;
        // A structured statement is sent through Unformat with StatementIsOgm set, and free text
        // is sent as typed. The credit IBAN is sent unformatted, while the debit IBAN is sent as
        // the account holds it.
        return new TransferSepaModel
        {
            Amount = Amount,
            ExecutionDate = ExecutionDate ?? DateTime.Today,
            Statement = IsStructuredStatement ? UtilFormatting.Unformat(Statement) : Statement,
            StatementIsOgm = IsStructuredStatement,
            DebitIban = FromAccount?.BankAccountNumberIban,
            CreditIban = UtilFormatting.UnformatIBAN(ToAccountNumber),
            CreditName = ToAccount?.NameHolder ?? beneficiary?.Name,
            CreditAddress = beneficiary?.Address,
            CreditPostalCode = beneficiary?.PostalCode,
            CreditCity = beneficiary?.City,
            CreditCountryIso = beneficiary?.CountryIso
        };
    }

    public override void Reset()
    {
        base.Reset();
        // Clearing both ids means a new flow must check and store again before it can sign.
        _transferHashedId = null;
        _storedTransferHashedId = null;
        ExecutionDate = null;
        SaveTransferForLater = false;
        CanStartNewTransfer = true;
        IsTransferFinished = false;
        StoredTransferSigningStatuses = new();
    }
}

/// <summary>
/// A standing order being created or changed: the schedule and amount, checked here, then
/// validated by the server.
/// </summary>
public partial class RecurringTransferManager(IRecurringTransferService recurringTransferService, IBeneficiaryManager beneficiaryManager)
    : BaseTransferManager(beneficiaryManager), IRecurringTransferManager
{
    [ObservableProperty]
    public partial RecurringTransferActionType? Type { get; set; }

    [ObservableProperty]
    public partial ValidateRecurringTransferResponse ValidateRecurringTransferResponse { get; set; }

    [ObservableProperty]
    public partial RecurringTransferModel SelectedRecurringTransfer { get; set; }

    [ObservableProperty]
    public partial RecurringTransferModel ValidatedRecurringTransfer { get; set; }

    /// <summary>
    /// True means a fixed amount. False maps to AmountAbove in CreateRecurringTransfer and lifts
    /// the positive-amount rule in Validate.
    /// </summary>
    [ObservableProperty]
    public partial bool AmountFixedSelected { get; set; } = true;

    [ObservableProperty]
    public partial DateTime StartDateMin { get; set; }

    [ObservableProperty]
    public partial DateTime StartDateMax { get; set; }

    [ObservableProperty]
    public partial DateTime? StartDate { get; set; }

    [ObservableProperty]
    public partial DateTime? EndDate { get; set; }

    [ObservableProperty]
    public partial DateTime? StartPause { get; set; }

    [ObservableProperty]
    public partial DateTime? EndPause { get; set; }

    [ObservableProperty]
    public partial RecurringTransferFrequency? Frequency { get; set; }

    [ObservableProperty]
    public partial int? FrequencyInterval { get; set; }

    [ObservableProperty]
    public partial int? TransactionCount { get; set; }

    [ObservableProperty]
    public partial bool IsBusy { get; set; }

    public override async Task Init()
    {
        var result = await recurringTransferService.StartRecurringTransfer();
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        // Unlike a one-off transfer, no debit account is preselected here.
        FromAccounts = new ObservableCollection<BankAccountModel>(result.Response.DebitBankAccounts ?? []);
        ToAccounts = new ObservableCollection<BankAccountModel>(result.Response.CreditBankAccounts ?? []);
        Beneficiaries = GroupBeneficiaries(result.Response.Beneficiaries);
        StartDateMin = result.Response.StartDateMin;
        StartDateMax = result.Response.StartDateMax;
        Initialized = true;
    }

    /// <summary>
    /// Sender and receiver, an amount (for a fixed amount), a start within the bounds, a schedule,
    /// and an end (if any) after the start; a pause must end after it starts.
    /// </summary>
    public bool Validate()
    {
        // The pattern StartDate is { } start fails on a null start and binds the value for the
        // clauses that follow; FrequencyInterval is > 0 also fails on null. Dates are compared by
        // day, so an end on the start day passes. A pause is checked only when both of its ends
        // are set.
        return ValidateParties()
               && (!AmountFixedSelected || Amount > 0)
               && StartDate is { } start && start.Date >= StartDateMin.Date && start.Date <= StartDateMax.Date
               && Frequency != null && FrequencyInterval is > 0
               && (EndDate == null || EndDate.Value.Date >= start.Date)
               && (TransactionCount == null || TransactionCount > 0)
               && (StartPause == null || EndPause == null || EndPause.Value.Date >= StartPause.Value.Date);
    }

    public async Task ValidateRecurringTransfer()
    {
        // IsBusy is cleared in finally, so it returns to false even when the service call or the
        // message throws.
        IsBusy = true;
        try
        {
            var result = await recurringTransferService.ValidateRecurringTransfer(CreateRecurringTransfer(), BeneficiaryManager?.BeneficiaryVerification?.HashedId);
            ValidateRecurringTransferResponse = result.Response;
            // The response is stored even on error, but the validated order only on success, so it
            // is null after a failed validation.
            ValidatedRecurringTransfer = result.HasError ? null : result.Response.ValidatedRecurringTransfer;
            // The result goes to ShowControllerResultMessage whether or not it failed.
            await result.ShowControllerResultMessage();
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// The date of the last transfer: start plus (count - 1) periods; without a count, the end date
    /// the order has.
    /// </summary>
    public DateTime CalculateEndDate(RecurringTransferModel recurringTransfer)
    {
        // With no count, or a count of zero or less, the order's own EndDate is returned.
        if (recurringTransfer.AmountTransfers is not > 0)
        {
            return recurringTransfer.EndDate;
        }

        // The first transfer falls on the start, so a count of n gives n - 1 steps. For example, 5
        // weekly transfers with interval 1 end 4 × 7 = 28 days after the start, and a count of 1
        // ends on the start itself.
        var periods = recurringTransfer.AmountTransfers.Value - 1;
        // An interval of zero or below is treated as 1.
        var interval = Math.Max(1, recurringTransfer.FrequencyInterval);
        var start = recurringTransfer.StartDate;

        // EveryAmountOfWeeks multiplies weeks by the interval: 4 transfers every 3 weeks span 3 ×
        // 3 × 7 = 63 days. Any frequency not named here counts in months.
        return recurringTransfer.FrequencyType switch
        {
            RecurringTransferFrequency.Daily => start.AddDays(periods * interval),
            RecurringTransferFrequency.Weekly or RecurringTransferFrequency.EveryAmountOfWeeks => start.AddDays(7 * periods * interval),
            RecurringTransferFrequency.Yearly => start.AddYears(periods * interval),
            _ => start.AddMonths(periods * interval)
        };
    }

    /// <summary>
    /// The order as entered, on top of the one being changed.
    /// </summary>
    public RecurringTransferModel CreateRecurringTransfer()
    {
        // When an order is selected, it is changed in place, so the edited model already holds the
        // entered values after this call. Otherwise a new model is built.
        var transfer = SelectedRecurringTransfer ?? new RecurringTransferModel();
        transfer.AmountType = AmountFixedSelected ? RecurringTransferAmount.Fixed : RecurringTransferAmount.AmountAbove;
        transfer.Amount = Amount;
        transfer.Statement = Statement;
        transfer.StartDate = StartDate ?? StartDateMin;
        // Unset end and pause dates become default(DateTime), because these model fields are not
        // nullable.
        transfer.EndDate = EndDate ?? default;
        transfer.CancellationStartDate = StartPause ?? default;
        transfer.CancellationEndDate = EndPause ?? default;
        // A missing frequency becomes Monthly and a missing interval becomes 1, as a missing start
        // became StartDateMin, so the model is filled even before Validate passes.
        transfer.FrequencyType = Frequency ?? RecurringTransferFrequency.Monthly;
        transfer.FrequencyInterval = FrequencyInterval ?? 1;
        transfer.AmountTransfers = TransactionCount;
        // Account and receiver fields keep the edited order's values when nothing new is picked.
        // The debit and credit parts are created when the order has none.
        transfer.ReferenceDebitAccountNumber = FromAccount?.BankAccountNumberIban ?? transfer.ReferenceDebitAccountNumber;
        transfer.TransferDebit ??= new TransferClientModel();
        transfer.TransferDebit.BankAccountNumber = FromAccount?.BankAccountNumberIban ?? transfer.TransferDebit.BankAccountNumber;
        transfer.TransferCredit ??= new TransferClientModel();
        transfer.TransferCredit.BankAccountNumber = ToAccountNumber ?? transfer.TransferCredit.BankAccountNumber;
        transfer.TransferCredit.Name = ToAccount?.NameHolder ?? ToBeneficiary?.Name ?? ToUnknown?.Name ?? transfer.TransferCredit.Name;
        return transfer;
    }

    public override void Reset()
    {
        base.Reset();
        Type = null;
        ValidateRecurringTransferResponse = null;
        SelectedRecurringTransfer = null;
        ValidatedRecurringTransfer = null;
        AmountFixedSelected = true;
        StartDate = null;
        EndDate = null;
        StartPause = null;
        EndPause = null;
        Frequency = null;
        FrequencyInterval = null;
        TransactionCount = null;
        IsBusy = false;
    }
}

/// <summary>
/// The period of a standing order: start, schedule and end (a date, a number of transfers or none).
/// </summary>
public partial class RecurringTransferPeriodManager : ObservableObject, IRecurringTransferPeriodManager
{
    public delegate void RequestInputValidation();

    /// <summary>
    /// Raised when the start, the end date or the count changes, so a listening page can validate
    /// again. A change of frequency or interval does not raise it.
    /// </summary>
    public event RequestInputValidation InputValidationRequested;

    [ObservableProperty]
    public partial DateTime? StartDate { get; set; }

    [ObservableProperty]
    public partial string StartDateStringValue { get; set; }

    [ObservableProperty]
    public partial DateTime? EndDate { get; set; }

    [ObservableProperty]
    public partial string EndDescription { get; set; }

    [ObservableProperty]
    public partial int? TransactionCount { get; set; }

    [ObservableProperty]
    public partial RecurringTransferFrequency? Frequency { get; set; }

    [ObservableProperty]
    public partial int? FrequencyInterval { get; set; }

    partial void OnStartDateChanged(DateTime? value)
    {
        // With no start, an empty string is shown rather than null. The text is set before the
        // event is raised, so handlers already see the new text.
        StartDateStringValue = value == null ? string.Empty : UtilFormatting.FormatDate(value.Value, UtilFormatting.DateTimeFormat.DdMMyyyy);
        InputValidationRequested?.Invoke();
    }

    partial void OnEndDateChanged(DateTime? value) => InputValidationRequested?.Invoke();

    partial void OnTransactionCountChanged(int? value) => InputValidationRequested?.Invoke();

    public void SetEndDescription()
    {
        // The change hooks do not call this, so it must be called to refresh the text. An end date
        // wins over a count, which wins over no end: with both a count and an end date set, only
        // the date is described.
        EndDescription = EndDate != null
            ? $"{AppResources.account_detail_action_recurring_transfer_end_end_date} {UtilFormatting.FormatDate(EndDate.Value, UtilFormatting.DateTimeFormat.DdMMyyyy)}"
            : TransactionCount != null
                ? $"{TransactionCount} {AppResources.account_detail_action_recurring_transfer_end_transactions}"
                : AppResources.account_detail_action_recurring_transfer_end_no_end_date;
    }

    public void Reset()
    {
        // Clearing StartDate, EndDate and TransactionCount runs their hooks when they held a
        // value. A reset can therefore raise InputValidationRequested up to three times, and it
        // leaves StartDateStringValue empty.
        StartDate = null;
        EndDate = null;
        EndDescription = null;
        TransactionCount = null;
        Frequency = null;
        FrequencyInterval = null;
    }
}

/// <summary>
/// The stored transfers: to sign, waiting for others' signatures, to execute and done,
/// with their counts and descriptions.
/// </summary>
public partial class StoredTransferManager(ITransferService transferService) : ObservableObject, IStoredTransferManager
{
    [ObservableProperty]
    public partial bool Initialized { get; set; }

    [ObservableProperty]
    public partial IEnumerable<StoredTransferModel> TransfersToSign { get; set; } = [];

    [ObservableProperty]
    public partial IEnumerable<StoredTransferModel> TransfersWaitingForSignature { get; set; } = [];

    [ObservableProperty]
    public partial IEnumerable<StoredTransferModel> TransfersToExecute { get; set; } = [];

    [ObservableProperty]
    public partial IEnumerable<StoredTransferModel> ProcessedTransfers { get; set; } = [];

    [ObservableProperty]
    public partial int TransfersActionsCount { get; set; }

    [ObservableProperty]
    public partial int TransfersToSignCount { get; set; }

    [ObservableProperty]
    public partial int TransfersWaitingForSignatureCount { get; set; }

    [ObservableProperty]
    public partial int TransfersToExecuteCount { get; set; }

    [ObservableProperty]
    public partial string TransfersToSignDescription { get; set; }

    [ObservableProperty]
    public partial string TransfersWaitingForSignatureDescription { get; set; }

    [ObservableProperty]
    public partial string TransfersToExecuteDescription { get; set; }

    [ObservableProperty]
    public partial string TransfersActionDescription { get; set; }

    [ObservableProperty]
    public partial Transaction SelectedTransaction { get; set; }

    [ObservableProperty]
    public partial string AccessibilityTransfersToSignDescription { get; set; }

    [ObservableProperty]
    public partial string AccessibilityTransfersWaitingForSignatureDescription { get; set; }

    [ObservableProperty]
    public partial string AccessibilityTransfersToExecuteDescription { get; set; }

    [ObservableProperty]
    public partial string AccessibilityTransfersDescription { get; set; }

    [ObservableProperty]
    public partial string AccessibilityTransfersHelpText { get; set; }

    public async Task Init()
    {
        var result = await transferService.GetStoredTransfersToSign();
        if (result.HasError)
        {
            await result.ShowControllerResultMessage();
            return;
        }

        // Missing lists become empty, so the Count calls below never see null.
        TransfersToSign = result.Response.TransfersToSign ?? [];
        TransfersWaitingForSignature = result.Response.TransfersWaitingForSignature ?? [];
        TransfersToExecute = result.Response.TransfersToExecute ?? [];
        ProcessedTransfers = result.Response.ProcessedTransfers ?? [];

        TransfersToSignCount = TransfersToSign.Count();
        TransfersWaitingForSignatureCount = TransfersWaitingForSignature.Count();
        TransfersToExecuteCount = TransfersToExecute.Count();
        // Only transfers to sign and to execute count as actions; those waiting for other
        // signatures do not. For example, 2 to sign, 3 waiting and 1 to execute give 3 actions.
        TransfersActionsCount = TransfersToSignCount + TransfersToExecuteCount;

        TransfersToSignDescription = string.Format(AppResources.paying_transfers_to_sign_description, TransfersToSignCount);
        TransfersWaitingForSignatureDescription = string.Format(AppResources.paying_transfers_waiting_for_signature_description, TransfersWaitingForSignatureCount);
        TransfersToExecuteDescription = string.Format(AppResources.paying_transfers_to_execute_description, TransfersToExecuteCount);
        TransfersActionDescription = DescriptionUtils.CountDescription(TransfersActionsCount, AppResources.general_x_action, AppResources.general_x_actions);

        AccessibilityTransfersToSignDescription = $"{AppResources.paying_transfers_to_sign_title}, {TransfersToSignDescription}";
        AccessibilityTransfersWaitingForSignatureDescription = $"{AppResources.paying_transfers_waiting_for_signature_title}, {TransfersWaitingForSignatureDescription}";
        AccessibilityTransfersToExecuteDescription = $"{AppResources.paying_transfers_to_execute_title}, {TransfersToExecuteDescription}";
        AccessibilityTransfersDescription = $"{AppResources.paying_transfers}, {TransfersActionDescription}";
        AccessibilityTransfersHelpText = AppResources.accessibility_double_tap;

        Initialized = true;
    }

    public async Task<ControllerResult<DeleteStoredTransferResponse>> DeleteTransfers(IEnumerable<string> hashedIds)
    {
        // The ids are sent as one array. After a successful delete, the lists are reloaded through
        // Init, and the delete result is returned rather than the reload's.
        var result = await transferService.DeleteStoredTransfers(hashedIds.ToArray());
        if (!result.HasError)
        {
            await Init();
        }

        return result;
    }

    public List<StoredTransferSelectableListItem> MapStoredTransfers(IEnumerable<StoredTransferModel> storedTransfers, bool isDefaultSelected = false, IEnumerable<string> selectedHashedIds = null)
    {
        // Duplicate ids collapse into the set. With isDefaultSelected, every item starts selected
        // whatever the ids, and a null list of transfers gives an empty list.
        var selected = selectedHashedIds?.ToHashSet() ?? [];
        return (storedTransfers ?? [])
            .Select(transfer => new StoredTransferSelectableListItem(transfer, isDefaultSelected || selected.Contains(transfer.HashedId)))
            .ToList();
    }

    public void Reset()
    {
        // The description and accessibility texts are not cleared here; the next successful Init
        // rewrites all of them.
        Initialized = false;
        TransfersToSign = [];
        TransfersWaitingForSignature = [];
        TransfersToExecute = [];
        ProcessedTransfers = [];
        TransfersActionsCount = 0;
        TransfersToSignCount = 0;
        TransfersWaitingForSignatureCount = 0;
        TransfersToExecuteCount = 0;
        SelectedTransaction = null;
    }
}
