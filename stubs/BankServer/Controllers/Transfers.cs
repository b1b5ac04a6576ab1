// Stands in for the bank's mobile server: transfers (checked, stored, signed, executed), standing orders, direct
// debits and payees with the verification of the payee's name.
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Enums;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Request;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Response;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Interfaces;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Requests;
using ZalriFen.Frontend.Shared.Modules.RecurringTransfers.Responses;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Enums;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Enums;
using ZalriFen.Frontend.Shared.Modules.Transfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transfers.Models;
using ZalriFen.Frontend.Shared.Modules.Transfers.Request;
using ZalriFen.Frontend.Shared.Modules.Transfers.Response;
using DailyLimitModel = NewMobileServer.Shared.Modules.Settings.Models.DailyLimitModel;

namespace BankServer.Controllers;

/// <summary>New SEPA transfers: the accounts and payees to choose from, the check of what was entered, and the stored transfer that is then signed.</summary>
public class TransfersController(Server server, ServerSession session) : BankController(server, session), ITransfersController
{
    /// <summary>The latest execution date the bank accepts, from today.</summary>
    public const int MaxDaysAhead = 365;

    public Task<StartTransferSepaResponse> StartTransferSepa(StartTransferSepaRequest request) => Done(new StartTransferSepaResponse
    {
        BankAccountsDebit = Subscription.Accounts.Where(a => a.Model.AccessRights.Contains(BankAccountAccessRight.TransferDebit)).Select(a => a.Model).ToList(),
        BankAccountsCredit = Subscription.Accounts.Where(a => a.Model.AccessRights.Contains(BankAccountAccessRight.TransferCredit)).Select(a => a.Model).ToList(),
        Beneficiaries = Subscription.Beneficiaries.Where(b => b.IsSepa).OrderBy(b => b.Name).ToList(),
        ExecutionDateMin = DateTime.Today, ExecutionDateMax = DateTime.Today.AddDays(MaxDaysAhead), IsCustomBeneficiaryEntryAllowed = true,
        IsInstantPaymentEnabledInProfile = Customer.InstantPaymentEnabled, IsInstantPaymentPossible = Customer.InstantPaymentEnabled
    });

    /// <summary>Checks the transfer against the account, the payee's account, the statement and the dates; keeps it under an id for storing.</summary>
    public Task<CheckTransferSepaResponse> CheckTransferSepa(CheckTransferSepaRequest request)
    {
        var transfer = request.Transfer ?? throw new ActionRefusedException("No transfer given.");
        var problem = Problem(transfer);
        if (problem != null)
        {
            return Done(new CheckTransferSepaResponse { ResultCode = GeneralResultCode.Error, Message = Error(problem) });
        }

        var id = Bank.NewId();
        Session.Validated[id] = transfer;
        var known = Subscription.Beneficiaries.FirstOrDefault(b => Banking.Plain(b.BankAccountNumber) == Banking.Plain(transfer.CreditIban));
        var own = Bank.FindAccount(transfer.CreditIban)?.Subscription == Subscription;
        var needsSigning = !own && known?.BeneficiarySigningStatus is not (BeneficiarySigningStatus.SignedByUser or BeneficiarySigningStatus.SignedBySelvezo or BeneficiarySigningStatus.Whitelisted);
        return Done(new CheckTransferSepaResponse
        {
            TransferHashedId = id, BeneficiaryNeedsSigning = needsSigning, IsInstantPaymentPossible = Customer.InstantPaymentEnabled && transfer.ExecutionDate.Date == DateTime.Today,
            BeneficiarySigningMessage = needsSigning ? Info("A transfer to a new payee counts against the lower limit for unsigned payees.") : null
        });
    }

    public Task<StoreTransferSepaResponse> StoreTransferSepa(StoreTransferSepaRequest request)
    {
        if (request.TransferHashedId == null || !Session.Validated.Remove(request.TransferHashedId, out var checkedTransfer) || checkedTransfer is not TransferSepaModel transfer)
        {
            return Done(new StoreTransferSepaResponse { ResultCode = GeneralResultCode.Error, Message = Error("Check the transfer first.") });
        }

        if (request.SaveBeneficiary && request.BeneficiaryType == BeneficiaryType.CustomEntry
            && Subscription.Beneficiaries.All(b => Banking.Plain(b.BankAccountNumber) != Banking.Plain(transfer.CreditIban)))
        {
            Subscription.Beneficiaries.Add(BeneficiariesController.New(Subscription, request.Beneficiary, transfer));
        }

        var stored = StoredTransfersController.Store(Subscription, transfer, StoredTransferOrigin.Galvelio);
        return Done(new StoreTransferSepaResponse { StoredTransferHashedId = stored.HashedId });
    }

    public Task<StartTransferInternationalResponse> StartTransferInternational(StartTransferInternationalRequest request) =>
        Done(new StartTransferInternationalResponse { ExecutionDateMin = DateTime.Today, ExecutionDateMax = DateTime.Today.AddDays(MaxDaysAhead), IsCustomBeneficiaryEntryAllowed = false });

    public Task<CheckTransferInternationalResponse> CheckTransferInternational(CheckTransferInternationalRequest request) =>
        Done(new CheckTransferInternationalResponse { ResultCode = GeneralResultCode.Error, Message = Error("International transfers outside SEPA are made in web banking or at the office.") });

    public Task<StoreTransferInternationalResponse> StoreTransferInternational(StoreTransferInternationalRequest request) =>
        Done(new StoreTransferInternationalResponse { ResultCode = GeneralResultCode.Error });

    private string Problem(TransferSepaModel transfer)
    {
        var from = Subscription.Accounts.FirstOrDefault(a => a.Is(transfer.DebitIban));
        if (from == null || !from.Model.AccessRights.Contains(BankAccountAccessRight.TransferDebit))
        {
            return "Transfers cannot be made from this account.";
        }

        if (!Banking.IsSepa(transfer.CreditIban))
        {
            return "The payee's account number is not a valid SEPA IBAN.";
        }

        if (from.Is(transfer.CreditIban))
        {
            return "The payee's account is the account the money comes from.";
        }

        if (transfer.Amount <= 0 || decimal.Round(transfer.Amount, 2) != transfer.Amount)
        {
            return "Enter an amount in euro and cents.";
        }

        if (string.IsNullOrWhiteSpace(transfer.CreditName))
        {
            return "Enter the payee's name.";
        }

        if (transfer.StatementIsOgm ? !Banking.IsStructuredStatement(transfer.Statement) : (transfer.Statement?.Length ?? 0) > 140)
        {
            return transfer.StatementIsOgm ? "The structured statement is not valid." : "A statement has at most 140 characters.";
        }

        if (transfer.ExecutionDate.Date < DateTime.Today || transfer.ExecutionDate.Date > DateTime.Today.AddDays(MaxDaysAhead))
        {
            return "The execution date must be between today and a year from now.";
        }

        return transfer.ExecutionDate.Date == DateTime.Today && from.Model.Balance + from.Model.DebitLimit < transfer.Amount
            ? $"The balance of {Banking.Format(from.Iban)} is not enough." : null;
    }
}

/// <summary>
/// Stored transfers: entered here or in web banking, then signed. A signature makes a transfer fully signed and it is
/// executed at once (booked today, or scheduled for its date); one the balance does not cover waits to be executed.
/// </summary>
public class StoredTransfersController(Server server, ServerSession session) : BankController(server, session), IStoredTransfersController
{
    public static StoredTransferModel Store(Subscription subscription, TransferSepaModel transfer, StoredTransferOrigin origin)
    {
        var from = subscription.Accounts.First(a => a.Is(transfer.DebitIban));
        var stored = new StoredTransferModel
        {
            HashedId = Bank.NewId(), Status = StoredTransferStatus.Unsigned, Type = TransferType.Sepa, DateStatus = DateTime.Now, DateCreation = DateTime.Now, Amount = transfer.Amount,
            Currency = "EUR", Statement = transfer.Statement, ExecutionDate = transfer.ExecutionDate.Date, Origin = origin, IsSigningAllowed = true,
            IsTransferToOwnBankAccount = subscription.Accounts.Any(a => a.Is(transfer.CreditIban)), SigningStatus = StoredTransferSigningStatus.UnsignedUserCanSign, Signatures = [],
            BankAccountDebit = new StoredTransferBankAccountModel { BankAccountNumber = from.Iban, Name = from.Model.NameHolder, BankAccountTypeDescription = from.Model.TypeDescription, BankAccountUserDescription = from.Model.UserDescription, Bic = Banking.Bic },
            BankAccountCredit = new StoredTransferBankAccountModel
            {
                BankAccountNumber = Banking.Plain(transfer.CreditIban), Name = transfer.CreditName, Address = transfer.CreditAddress, PostalCode = transfer.CreditPostalCode, City = transfer.CreditCity,
                CountryIso = transfer.CreditCountryIso ?? Banking.Plain(transfer.CreditIban)[..2]
            }
        };
        subscription.StoredTransfers.Add(stored);
        Console.WriteLine($"[transfer] {subscription.Holder.Name}: {stored.Amount:0.00} EUR to {stored.BankAccountCredit.Name} stored for signing");
        return stored;
    }

    public Task<GetStoredTransfersResponse> GetStoredTransfers(GetStoredTransfersRequest request)
    {
        Bank.RunScheduled();
        var all = Subscription.StoredTransfers;
        return Done(new GetStoredTransfersResponse
        {
            TransfersToSign = all.Where(t => t.Status == StoredTransferStatus.Unsigned && t.SigningStatus == StoredTransferSigningStatus.UnsignedUserCanSign).ToList(),
            TransfersWaitingForSignature = all.Where(t => t.SigningStatus is StoredTransferSigningStatus.PartiallySigned or StoredTransferSigningStatus.UnsignedUserCannotSign).ToList(),
            TransfersToExecute = all.Where(t => t.Status == StoredTransferStatus.FullySigned).ToList(),
            ProcessedTransfers = all.Where(t => t.Status == StoredTransferStatus.Processed).ToList(),
            DailyLimitRemainingMobileTrusted = Customer.RemainingToday, DailyLimitRemainingOnline = Customer.RemainingToday, DailyLimitRemainingMobileNotTrusted = Math.Min(Customer.RemainingToday, 500)
        });
    }

    public Task<GetUnsignedStoredTransferByIdResponse> GetUnsignedStoredTransferById(GetUnsignedStoredTransferByIdRequest request)
    {
        var transfer = Subscription.StoredTransfers.FirstOrDefault(t => t.HashedId == request.HashedId && t.Status == StoredTransferStatus.Unsigned);
        return Done(transfer == null
            ? new GetUnsignedStoredTransferByIdResponse { ResultCode = GeneralResultCode.Error, Message = Error("This transfer is no longer waiting for a signature.") }
            : new GetUnsignedStoredTransferByIdResponse { TransferToSign = transfer });
    }

    public Task<DeleteStoredTransferResponse> DeleteStoredTransfer(DeleteStoredTransferRequest request)
    {
        var ids = (request.HashedIds ?? []).Append(request.HashedId).Where(id => id != null).Distinct().ToList();
        var transfers = ids.Select(id => Subscription.StoredTransfers.FirstOrDefault(t => t.HashedId == id)).ToList();
        if (transfers.Any(t => t == null || t.Status == StoredTransferStatus.Processed))
        {
            return Done(new DeleteStoredTransferResponse { ResultCode = GeneralResultCode.Error, Message = Error("An executed or unknown transfer cannot be deleted.") });
        }

        transfers.ForEach(t => Subscription.StoredTransfers.Remove(t));
        return Done(new DeleteStoredTransferResponse());
    }

    public Task<StoredTransferSignStartResponse> StoredTransferSignStart(StoredTransferSignStartRequest request)
    {
        var transfers = ToSign(request.HashedIds);
        var response = StartSigning<StoredTransferSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, Describe(transfers), r => Signed(transfers, r));
        response.DailyLimit = Customer.DailyLimit;
        return Done(response);
    }

    public Task<StoredTransferScaSignStartResponse> StoredTransferScaSignStart(StoredTransferScaSignStartRequest request)
    {
        var transfers = ToSign(request.HashedIds);
        return Done(StartScaSigning<StoredTransferScaSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, Describe(transfers), r => Signed(transfers, r), OwnOnly(transfers)));
    }

    public Task<StoredTransferSignFinishResponse> StoredTransferSignFinish(StoredTransferSignFinishRequest request) =>
        Done(FinishSigning<StoredTransferSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<StoredTransferScaSignFinishResponse> StoredTransferScaSignFinish(StoredTransferScaSignFinishRequest request) =>
        Done(FinishScaSigning<StoredTransferScaSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    public Task<ExecuteSignedTransferResponse> ExecuteSignedTransfer(ExecuteSignedTransferRequest request)
    {
        var transfers = (request.HashedIds ?? []).Select(id => Subscription.StoredTransfers.FirstOrDefault(t => t.HashedId == id && t.Status == StoredTransferStatus.FullySigned)).ToList();
        if (transfers.Count == 0 || transfers.Any(t => t == null))
        {
            return Done(new ExecuteSignedTransferResponse { ResultCode = GeneralResultCode.Error, Message = Error("Only fully signed transfers can be executed.") });
        }

        var failed = transfers.Select(Execute).Where(problem => problem != null).ToList();
        return Done(failed.Count == 0 ? new ExecuteSignedTransferResponse() : new ExecuteSignedTransferResponse { ResultCode = GeneralResultCode.Error, Message = Error(failed[0]) });
    }

    /// <summary>Transfers only between the subscription's own accounts need no signature.</summary>
    public Task<StoredTransferScaSignGetConfigResponse> StoredTransferScaSignGetConfig(StoredTransferScaSignGetConfigRequest request) =>
        Done(ScaConfig<StoredTransferScaSignGetConfigResponse>(OwnOnly(ToSign(request.HashedIds))));

    private List<StoredTransferModel> ToSign(List<string> hashedIds)
    {
        var transfers = (hashedIds ?? []).Select(id => Subscription.StoredTransfers.FirstOrDefault(t => t.HashedId == id)).ToList();
        if (transfers.Count == 0 || transfers.Any(t => t?.Status != StoredTransferStatus.Unsigned))
        {
            throw new ActionRefusedException("These transfers are not (all) waiting for your signature.");
        }

        return transfers;
    }

    private static bool OwnOnly(List<StoredTransferModel> transfers) => transfers.All(t => t.IsTransferToOwnBankAccount);

    private static string Describe(List<StoredTransferModel> transfers) =>
        string.Join(", ", transfers.Select(t => $"{t.Amount:0.00} EUR to {t.BankAccountCredit.Name}"));

    /// <summary>Signed: the daily limit is used (but for own accounts), each transfer is fully signed and executed.</summary>
    private void Signed(List<StoredTransferModel> transfers, object response)
    {
        var limited = transfers.Where(t => !t.IsTransferToOwnBankAccount).Sum(t => t.Amount);
        Bank.UseDailyLimit(Customer, limited);
        foreach (var transfer in transfers)
        {
            transfer.Signatures.Add(new StoredTransferSignatureModel { Name = Customer.Name, DateSignature = DateTime.Now, Origin = StoredTransferOrigin.Galvelio });
            transfer.SigningStatus = StoredTransferSigningStatus.FullySigned;
            transfer.Status = StoredTransferStatus.FullySigned;
            transfer.DateStatus = DateTime.Now;
            Execute(transfer);
        }

        var statuses = transfers.ToDictionary(t => t.HashedId, t => t.SigningStatus);
        var limit = new DailyLimitModel { Limit = Customer.DailyLimit, LimitRemaining = Customer.RemainingToday, IsLimitVisible = true };
        Set(response, "StoredTransferSigningStatusses", statuses);
        Set(response, "DailyLimitMobilePro", limit);
        Set(response, "SignFinishInfo", new StoredTransferSignFinishInfo { StoredTransferSigningStatuses = statuses, DailyLimitMobilePro = limit });
    }

    /// <summary>Books a fully signed transfer today, or schedules it for its date; null when done, else why not.</summary>
    private string Execute(StoredTransferModel transfer)
    {
        var from = Subscription.Accounts.First(a => a.Is(transfer.BankAccountDebit.BankAccountNumber));
        if (transfer.ExecutionDate.Date > DateTime.Today)
        {
            from.Scheduled.Add(new TransactionInProgressModel
            {
                HashedID = transfer.HashedId, Currency = "EUR", Amount = transfer.Amount, Description = "Transfer to " + transfer.BankAccountCredit.Name, TransactionMessage = transfer.Statement,
                Type = TransactionInProgressType.WaitingForExecutionDate, TransactionType = 1, DebitBankAccountNumber = from.Iban, DebitBankAccountTypeDescription = from.Model.TypeDescription,
                DebitName = from.Model.NameHolder, DebitBalance = from.Model.Balance, CreditBankAccountNumber = transfer.BankAccountCredit.BankAccountNumber, CreditName = transfer.BankAccountCredit.Name,
                CreditCity = transfer.BankAccountCredit.City, CreditCountry = transfer.BankAccountCredit.CountryIso, ExecutionDate = transfer.ExecutionDate, IsCancelable = true,
                BeneficiaryVerificationInfo = transfer.BeneficiaryVerificationInfo
            });
        }
        else
        {
            try
            {
                Bank.Book(from, transfer.BankAccountCredit.BankAccountNumber, transfer.BankAccountCredit.Name, transfer.Amount, transfer.Statement,
                    Banking.IsStructuredStatement(transfer.Statement));
            }
            catch (ActionRefusedException refused)
            {
                return refused.Message;
            }
        }

        transfer.Status = StoredTransferStatus.Processed;
        transfer.DateStatus = DateTime.Now;
        return null;
    }
}

/// <summary>Standing orders: validated, then signed to create, change or stop; due ones are booked (Bank.RunScheduled).</summary>
public class RecurringTransfersController(Server server, ServerSession session) : BankController(server, session), IRecurringTransfersController
{
    public Task<GetRecurringTransfersBankAccountResponse> GetRecurringTransfersBankAccount(GetRecurringTransfersBankAccountRequest request)
    {
        Bank.RunScheduled();
        var accounts = (request.BankAccountNumbers ?? []).Select(OwnAccount).ToList();
        return Done(new GetRecurringTransfersBankAccountResponse
        {
            RecurringTransfers = Subscription.RecurringTransfers.Where(r => accounts.Any(a => a.Is(r.ReferenceDebitAccountNumber))).ToList(),
            IsCreationRecurringTransfersEnabled = accounts.ToDictionary(a => a.Iban, a => a.Model.AccessRights.Contains(BankAccountAccessRight.TransferDebitRecurring))
        });
    }

    public Task<StartRecurringTransferResponse> StartRecurringTransfer(StartRecurringTransferRequest request) => Done(new StartRecurringTransferResponse
    {
        IsRecurringTransferEnabled = true,
        DebitBankAccounts = Subscription.Accounts.Where(a => a.Model.AccessRights.Contains(BankAccountAccessRight.TransferDebitRecurring)).Select(a => a.Model).ToList(),
        CreditBankAccounts = Subscription.Accounts.Where(a => a.Model.AccessRights.Contains(BankAccountAccessRight.TransferCreditRecurring) || a.Model.Category == BankAccountCategory.Saving).Select(a => a.Model).ToList(),
        Beneficiaries = Subscription.Beneficiaries.Where(b => b.IsSepa).ToList(), AllowRecurringTransferToOtherBeneficiary = true,
        StartDateMin = DateTime.Today.AddDays(1), StartDateMax = DateTime.Today.AddYears(1)
    });

    /// <summary>Checks the order and works out its next execution and end (after its number of transfers).</summary>
    public Task<ValidateRecurringTransferResponse> ValidateRecurringTransfer(ValidateRecurringTransferRequest request)
    {
        var order = request.RecurringTransfer ?? throw new ActionRefusedException("No standing order given.");
        var existing = order.ReferenceHashed == null ? null : Subscription.RecurringTransfers.FirstOrDefault(r => r.ReferenceHashed == order.ReferenceHashed);
        var problem = Subscription.Accounts.FirstOrDefault(a => a.Is(order.TransferDebit?.BankAccountNumber ?? order.ReferenceDebitAccountNumber)) is not { } from ? "Standing orders cannot be made from this account."
            : !Banking.IsSepa(order.TransferCredit?.BankAccountNumber) ? "The payee's account number is not a valid SEPA IBAN."
            : from.Is(order.TransferCredit.BankAccountNumber) ? "The payee's account is the account the money comes from."
            : order.AmountType == RecurringTransferAmount.Fixed && (order.Amount ?? 0) <= 0 ? "Enter an amount."
            : order.FrequencyType is RecurringTransferFrequency.EveryAmountOfWeeks or RecurringTransferFrequency.EveryAmountOfMonths && order.FrequencyInterval < 1 ? "Enter how many weeks or months lie between the transfers."
            : existing == null && (order.StartDate.Date < DateTime.Today.AddDays(1) || order.StartDate.Date > DateTime.Today.AddYears(1)) ? "The first transfer must be between tomorrow and a year from now."
            : order.AmountTransfers is < 1 ? "The number of transfers must be at least one."
            : null;
        if (problem != null)
        {
            return Done(new ValidateRecurringTransferResponse { ResultCode = GeneralResultCode.Error, IsValid = false, Message = Error(problem) });
        }

        var fromAccount = Subscription.Accounts.First(a => a.Is(order.TransferDebit?.BankAccountNumber ?? order.ReferenceDebitAccountNumber));
        order.ReferenceDebitAccountNumber = fromAccount.Iban;
        order.TransferDebit = new TransferClientModel { BankAccountNumber = fromAccount.Iban, Name = fromAccount.Model.NameHolder, Type = fromAccount.Model.TypeDescription, Balance = fromAccount.Model.Balance, IsOwnBankAccount = true };
        order.TransferCredit.BankAccountNumber = Banking.Plain(order.TransferCredit.BankAccountNumber);
        order.TransferCredit.IsOwnBankAccount = Subscription.Accounts.Any(a => a.Is(order.TransferCredit.BankAccountNumber));
        order.EndDate = order.AmountTransfers is { } count ? Schedule.After(order.StartDate, order.FrequencyType, order.FrequencyInterval, count - 1) : order.EndDate == default ? DateTime.MaxValue.Date : order.EndDate;
        order.NextExecution = existing != null && existing.NextExecution > DateTime.Today ? existing.NextExecution : order.StartDate.Date;
        order.IsNextExecutionAvailable = order.NextExecution <= order.EndDate;
        order.IsActive = true;
        var id = Bank.NewId();
        Session.Validated[id] = order;
        return Done(new ValidateRecurringTransferResponse { IsValid = true, ValidatedRecurringTransfer = order, NextExecutionDate = order.NextExecution, EndDate = order.EndDate, ValidationId = id });
    }

    public Task<CreateRecurringTransferSignStartResponse> CreateRecurringTransferSignStart(CreateRecurringTransferSignStartRequest request)
    {
        var order = Validated(request.ValidationId);
        return Done(StartSigning<CreateRecurringTransferSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"standing order of {order.Amount:0.00} EUR to {order.TransferCredit.Name}", _ =>
        {
            order.Reference = Subscription.RecurringTransfers.Select(r => r.Reference ?? 0).DefaultIfEmpty(0).Max() + 1;
            order.ReferenceHashed = Bank.NewId();
            order.LastModification = DateTime.Now;
            Subscription.RecurringTransfers.Add(order);
        }));
    }

    public Task<CreateRecurringTransferSignFinishResponse> CreateRecurringTransferSignFinish(CreateRecurringTransferSignFinishRequest request) =>
        Done(FinishSigning<CreateRecurringTransferSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<ModifyRecurringTransferSignStartResponse> ModifyRecurringTransferSignStart(ModifyRecurringTransferSignStartRequest request)
    {
        var order = Validated(request.ValidationId);
        var existing = Subscription.RecurringTransfers.FirstOrDefault(r => r.ReferenceHashed == order.ReferenceHashed) ?? throw new ActionRefusedException("Unknown standing order.");
        return Done(StartSigning<ModifyRecurringTransferSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"standing order to {existing.TransferCredit.Name} changed", _ =>
        {
            order.Reference = existing.Reference;
            order.LastModification = DateTime.Now;
            Subscription.RecurringTransfers[Subscription.RecurringTransfers.IndexOf(existing)] = order;
        }));
    }

    public Task<ModifyRecurringTransferSignFinishResponse> ModifyRecurringTransferSignFinish(ModifyRecurringTransferSignFinishRequest request) =>
        Done(FinishSigning<ModifyRecurringTransferSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    public Task<DeleteRecurringTransferSignStartResponse> DeleteRecurringTransferSignStart(DeleteRecurringTransferSignStartRequest request)
    {
        var order = Subscription.RecurringTransfers.FirstOrDefault(r => r.ReferenceHashed == request.HashedId) ?? throw new ActionRefusedException("Unknown standing order.");
        return Done(StartSigning<DeleteRecurringTransferSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"standing order to {order.TransferCredit.Name} stopped",
            _ => Subscription.RecurringTransfers.Remove(order)));
    }

    public Task<DeleteRecurringTransferSignFinishResponse> DeleteRecurringTransferSignFinish(DeleteRecurringTransferSignFinishRequest request) =>
        Done(FinishSigning<DeleteRecurringTransferSignFinishResponse>(request.Signature, request.AuthenticationMethod));

    private RecurringTransferModel Validated(string id) =>
        id != null && Session.Validated.Remove(id, out var order) && order is RecurringTransferModel model ? model : throw new ActionRefusedException("Validate the standing order first.");
}

/// <summary>The dates of a schedule.</summary>
public static class Schedule
{
    public static DateTime After(DateTime start, RecurringTransferFrequency frequency, int interval, int periods) => frequency switch
    {
        RecurringTransferFrequency.Daily => start.AddDays(periods),
        RecurringTransferFrequency.Weekly => start.AddDays(7 * periods),
        RecurringTransferFrequency.Monthly => start.AddMonths(periods),
        RecurringTransferFrequency.Yearly => start.AddYears(periods),
        RecurringTransferFrequency.EveryAmountOfWeeks => start.AddDays(7 * interval * periods),
        _ => start.AddMonths(interval * periods)
    };
}

public class DirectDebitsController(Server server, ServerSession session) : BankController(server, session), IDirectDebitsController
{
    public Task<GetDirectDebitsResponse> GetDirectDebits(GetDirectDebitsRequest request)
    {
        var accounts = (request.BankAccountNumbers ?? []).Select(OwnAccount).ToList();
        return Done(new GetDirectDebitsResponse { DirectDebits = Subscription.DirectDebits.Where(d => accounts.Any(a => a.Is(d.BankAccount.BankAccountNumberIban))).ToList() });
    }

    public Task<GetTransactionsForDirectDebitResponse> GetTransactionsForDirectDebit(GetTransactionsForDirectDebitRequest request)
    {
        OwnAccount(request.BankAccountNumber);
        return Done(Subscription.DirectDebits.Any(d => d.HashedId == request.HashedId)
            ? new GetTransactionsForDirectDebitResponse()
            : new GetTransactionsForDirectDebitResponse { ResultCode = GeneralResultCode.Error, Message = Error("Unknown direct debit.") });
    }

    /// <summary>Refuses the next collection, all of them, or lifts the refusal (None), once signed.</summary>
    public Task<ModifyDirectDebitSignStartResponse> ModifyDirectDebitSignStart(ModifyDirectDebitSignStartRequest request)
    {
        var account = OwnAccount(request.BankAccountNumber);
        var debit = Subscription.DirectDebits.FirstOrDefault(d => d.HashedId == request.HashedId && account.Is(d.BankAccount.BankAccountNumberIban)) ?? throw new ActionRefusedException("Unknown direct debit.");
        var refusal = request.ModifyType switch
        {
            ModifyDirectDebitType.FirstIncoming => DirectDebitRefusalStatus.RefuseNextOnly,
            ModifyDirectDebitType.All => DirectDebitRefusalStatus.RefuseAll,
            _ => DirectDebitRefusalStatus.None
        };
        if (!(refusal == DirectDebitRefusalStatus.None ? debit.IsRefusalCancelModifiable : debit.IsRefusalModifiable) || debit.Status == DirectDebitStatus.Ended)
        {
            return Done(new ModifyDirectDebitSignStartResponse { ResultCode = AuthenticationVerifyAction.Cancelled, Message = Error("This direct debit cannot be changed.") });
        }

        return Done(StartSigning<ModifyDirectDebitSignStartResponse>(request.ClientCalculatedChallenge, request.InstallationFileInfo, $"direct debit of {debit.Creditor.Name}: {refusal}", response =>
        {
            debit.RefusalStatus = refusal;
            debit.LastRefusalUpdateDate = DateTime.Now;
            ((ModifyDirectDebitSignFinishResponse)response).DirectDebit = debit;
        }));
    }

    public Task<ModifyDirectDebitSignFinishResponse> ModifyDirectDebitSignFinish(ModifyDirectDebitSignFinishRequest request) =>
        Done(FinishSigning<ModifyDirectDebitSignFinishResponse>(request.Signature, request.AuthenticationMethod));
}

/// <summary>Payees: kept per subscription; a new one is checked first, and its name verified against the account holder's.</summary>
public class BeneficiariesController(Server server, ServerSession session) : BankController(server, session), IBeneficiariesController
{
    public Task<GetBeneficiariesResponse> GetBeneficiaries(GetBeneficiariesRequest request) => Done(new GetBeneficiariesResponse
    {
        Beneficiaries = Subscription.Beneficiaries.Where(b => request.Filter switch { BeneficiariesFilter.Sepa => b.IsSepa, BeneficiariesFilter.International => !b.IsSepa, BeneficiariesFilter.CircCheques => false, _ => true })
            .OrderBy(b => b.Name).ToList(),
        CreateBeneficiaryNeedsSigning = false, IsBeneficiaryUcrSigningEnabled = true, CanManageBeneficiaries = true
    });

    public Task<CreateBeneficiaryResponse> CreateBeneficiary(CreateBeneficiaryRequest request)
    {
        var problem = Problem(request.Beneficiary, null);
        if (problem != null)
        {
            return Done(new CreateBeneficiaryResponse { ResultCode = GeneralResultCode.Error, Message = Error(problem) });
        }

        Subscription.Beneficiaries.Add(New(Subscription, request.Beneficiary, null));
        return Done(new CreateBeneficiaryResponse());
    }

    public Task<ModifyBeneficiaryResponse> ModifyBeneficiary(ModifyBeneficiaryRequest request)
    {
        var beneficiary = request.Beneficiary;
        var existing = Subscription.Beneficiaries.FirstOrDefault(b => b.Id == beneficiary?.Id) ?? throw new ActionRefusedException("Unknown payee.");
        var problem = Problem(beneficiary, existing);
        if (problem != null)
        {
            return Done(new ModifyBeneficiaryResponse { ResultCode = GeneralResultCode.Error, Message = Error(problem) });
        }

        var accountChanged = Banking.Plain(existing.BankAccountNumber) != Banking.Plain(beneficiary.BankAccountNumber);
        existing.Name = beneficiary.Name.Trim();
        existing.BankAccountNumber = Banking.Plain(beneficiary.BankAccountNumber);
        existing.Address = beneficiary.Address;
        existing.PostalCode = beneficiary.PostalCode;
        existing.City = beneficiary.City;
        existing.DefaultStatement = beneficiary.DefaultStatement;
        existing.DefaultStatementIsOgm = beneficiary.DefaultStatementIsOgm;
        existing.DefaultAmount = beneficiary.DefaultAmount;
        existing.Index = existing.Name[..1].ToUpperInvariant();
        if (accountChanged)
        {
            existing.BeneficiarySigningStatus = BeneficiarySigningStatus.Unsigned;
            existing.CountryIso = existing.BankAccountNumber[..2];
        }

        return Done(new ModifyBeneficiaryResponse());
    }

    public Task<DeleteBeneficiaryResponse> DeleteBeneficiary(DeleteBeneficiaryRequest request)
    {
        var removed = Subscription.Beneficiaries.RemoveAll(b => Banking.Plain(b.BankAccountNumber) == Banking.Plain(request.BankAccountNumber));
        return Done(removed > 0 ? new DeleteBeneficiaryResponse() : new DeleteBeneficiaryResponse { ResultCode = GeneralResultCode.Error, Message = Error("Unknown payee.") });
    }

    /// <summary>Checks a payee before it is signed, giving the id the signing uses.</summary>
    public Task<ValidateBeneficiaryResponse> ValidateBeneficiary(ValidateBeneficiaryRequest request)
    {
        var existing = Subscription.Beneficiaries.FirstOrDefault(b => b.Id == request.Beneficiary?.Id && b.Id != 0);
        var problem = Problem(request.Beneficiary, existing);
        if (problem != null)
        {
            return Done(new ValidateBeneficiaryResponse { ResultCode = GeneralResultCode.Error, Message = Error(problem) });
        }

        var id = Bank.NewId();
        Session.Validated[id] = request.Beneficiary;
        return Done(new ValidateBeneficiaryResponse
        {
            Beneficiary = request.Beneficiary, ValidationId = id, DailyLimitMobileTrusted = Customer.DailyLimit, DailyLimitOnline = Customer.DailyLimit,
            BeneficiaryIbanChallengeMap = new string(Banking.Plain(request.Beneficiary.BankAccountNumber).Where(char.IsDigit).TakeLast(8).ToArray())
        });
    }

    /// <summary>Signing a payee with the card reader (the older way).</summary>
    public Task<BeneficiarySignStartResponse> BeneficiarySignStart(BeneficiarySignStartRequest request)
    {
        var beneficiary = ValidatedBeneficiary(request.ValidationId, false);
        var card = Subscription.Cards.FirstOrDefault(c => c.IsDebit && (request.SelectedPanForUcrSigning == null || c.Model.Pan == request.SelectedPanForUcrSigning))
                   ?? throw new ActionRefusedException("A debit card is needed for the card reader.");
        StartSigning<BeneficiarySignStartResponse>(request.ClientCalculatedChallenge, null, $"payee {beneficiary.Name}", _ => SignedBeneficiary(request.ValidationId));
        var pending = Session.PendingSignature;
        pending.UcrPan = card.Model.Pan;
        Console.WriteLine($"[card reader] card {card.Model.Pan}, challenge {CardReader.Challenge(pending.Challenge)}: the reader answers {CardReader.Response(card.Model.Pan, pending.Challenge)}");
        return Done(new BeneficiarySignStartResponse
        {
            UcrDisplay = new ZalriFen.Frontend.Shared.Modules.Authentication.Models.MobileUcrTicketDisplayModel
            {
                SelectedPan = card.Model.Pan, CardList = Subscription.Cards.Where(c => c.IsDebit).Select(c => c.Model).ToList(), UcrMethod = AuthenticationUcrMethod.M2,
                Challenges = [new ZalriFen.Frontend.Shared.Modules.Authentication.Models.MobileDisplayableChallengeModel { DisplayValue = CardReader.Challenge(pending.Challenge), InfoMessage = "payee " + beneficiary.Name }]
            }
        });
    }

    public Task<BeneficiarySignFinishResponse> BeneficiarySignFinish(BeneficiarySignFinishRequest request) =>
        Done(FinishScaSigning<BeneficiarySignFinishResponse>(AuthenticationMethod.UcrM2, new ZalriFen.Frontend.Shared.Communication.Request.SignParameters.UcrSignFinishRequestParameters { UcrResponse = request.UcrResponse }));

    public Task<BeneficiaryScaSignStartResponse> BeneficiaryScaSignStart(BeneficiaryScaSignStartRequest request)
    {
        var beneficiary = ValidatedBeneficiary(request.ValidationId, false);
        return Done(StartScaSigning<BeneficiaryScaSignStartResponse>(request.SignStartRequestParameters, request.InstallationFileInfo, $"payee {beneficiary.Name}", _ => SignedBeneficiary(request.ValidationId)));
    }

    public Task<BeneficiaryScaSignFinishResponse> BeneficiaryScaSignFinish(BeneficiaryScaSignFinishRequest request) =>
        Done(FinishScaSigning<BeneficiaryScaSignFinishResponse>(request.AuthenticationMethod, request.SignFinishRequestParameters));

    public Task<BeneficiaryScaSignGetConfigResponse> BeneficiaryScaSignGetConfig(BeneficiaryScaSignGetConfigRequest request) => Done(ScaConfig<BeneficiaryScaSignGetConfigResponse>());

    /// <summary>
    /// Verification of the payee: for an account of this bank, the given name against the holder's (match, close
    /// match with the right name, or no match); other banks' accounts cannot be verified here.
    /// </summary>
    public Task<VerifyBeneficiaryResponse> VerifyBeneficiary(VerifyBeneficiaryRequest request)
    {
        var name = request.Name?.Trim() ?? string.Empty;
        var status = name.Length == 0 ? BeneficiaryVerificationStatus.ValidationErrorNameEmpty
            : name.Length > 70 ? BeneficiaryVerificationStatus.ValidationErrorNameTooLong
            : string.IsNullOrWhiteSpace(request.BankAccountNumber) ? BeneficiaryVerificationStatus.ValidationErrorBankAccountNumberEmpty
            : !Banking.IsValidIban(request.BankAccountNumber) ? BeneficiaryVerificationStatus.ValidationErrorBankAccountNumberInvalid
            : name.Length < 2 ? BeneficiaryVerificationStatus.VopNameTooShort
            : BeneficiaryVerificationStatus.Unknown;
        string suggested = null;
        var type = BeneficiaryVerificationAccountHolderType.Unknown;
        if (status == BeneficiaryVerificationStatus.Unknown)
        {
            var account = Bank.FindAccount(request.BankAccountNumber);
            if (account == null)
            {
                status = Banking.Plain(request.BankAccountNumber).StartsWith("BE") && Banking.Plain(request.BankAccountNumber)[4..7] == Banking.BankCode
                    ? BeneficiaryVerificationStatus.VopNoApplicablePartyNotFound : BeneficiaryVerificationStatus.VopBankNotFound;
            }
            else
            {
                var holder = account.Model.NameHolder;
                type = account.Subscription.Type == ZalriFen.Frontend.Shared.Modules.UserAccount.Enums.UserAccountType.Professional ? BeneficiaryVerificationAccountHolderType.Organisation : BeneficiaryVerificationAccountHolderType.NaturalPerson;
                status = Simple(holder) == Simple(name) ? BeneficiaryVerificationStatus.VopMatch
                    : Simple(holder).Contains(Simple(name)) || Simple(name).Contains(Simple(holder)) || Simple(holder).Split(' ').Intersect(Simple(name).Split(' ')).Any() ? BeneficiaryVerificationStatus.VopCloseMatchWithNameSuggestion
                    : type == BeneficiaryVerificationAccountHolderType.Organisation ? BeneficiaryVerificationStatus.VopNoMatchOrganisation : BeneficiaryVerificationStatus.VopNoMatchNaturalPerson;
                suggested = status == BeneficiaryVerificationStatus.VopCloseMatchWithNameSuggestion ? holder : null;
            }
        }

        return Done(new VerifyBeneficiaryResponse
        {
            BeneficiaryVerificationInfo = new BeneficiaryVerificationModel
            {
                HashedId = Bank.NewId(), Status = status, SuggestedName = suggested, VerificationAccountHolderType = type, VerificationDate = DateTime.Now,
                UrlInfoVerificationOfBeneficiaries = "https://bank.example/verification-of-payee"
            }
        });
    }

    public static BeneficiaryModel New(Subscription subscription, BeneficiaryModel given, TransferSepaModel transfer)
    {
        var iban = Banking.Plain(given?.BankAccountNumber ?? transfer?.CreditIban);
        var name = (given?.Name ?? transfer?.CreditName)?.Trim();
        return new BeneficiaryModel
        {
            Id = subscription.Beneficiaries.Select(b => b.Id).DefaultIfEmpty(0).Max() + 1, Index = name![..1].ToUpperInvariant(), BankAccountNumber = iban, Bic = given?.Bic, Name = name,
            Address = given?.Address ?? transfer?.CreditAddress, PostalCode = given?.PostalCode ?? transfer?.CreditPostalCode, City = given?.City ?? transfer?.CreditCity,
            CountryIso = iban[..2], Country = iban[..2], DefaultStatement = given?.DefaultStatement, DefaultStatementIsOgm = given?.DefaultStatementIsOgm ?? false, DefaultAmount = given?.DefaultAmount ?? 0,
            DefaultCurrencyIso = "EUR", IsSepa = Banking.IsSepa(iban), IsIban = true, BeneficiarySigningStatus = BeneficiarySigningStatus.Unsigned
        };
    }

    private string Problem(BeneficiaryModel beneficiary, BeneficiaryModel existing)
    {
        if (string.IsNullOrWhiteSpace(beneficiary?.Name) || beneficiary.Name.Trim().Length > 70)
        {
            return "Enter the payee's name (at most 70 characters).";
        }

        if (!Banking.IsSepa(beneficiary.BankAccountNumber))
        {
            return "The payee's account number is not a valid SEPA IBAN.";
        }

        return Subscription.Beneficiaries.Any(b => b != existing && Banking.Plain(b.BankAccountNumber) == Banking.Plain(beneficiary.BankAccountNumber))
            ? "A payee with this account number exists already." : null;
    }

    private BeneficiaryModel ValidatedBeneficiary(string id, bool remove) =>
        id != null && Session.Validated.TryGetValue(id, out var value) && value is BeneficiaryModel model && (!remove || Session.Validated.Remove(id))
            ? model : throw new ActionRefusedException("Check the payee first.");

    /// <summary>A signed payee: added (or the one changed) with the status signed by the user.</summary>
    private void SignedBeneficiary(string validationId)
    {
        var beneficiary = ValidatedBeneficiary(validationId, true);
        var existing = Subscription.Beneficiaries.FirstOrDefault(b => Banking.Plain(b.BankAccountNumber) == Banking.Plain(beneficiary.BankAccountNumber));
        existing ??= New(Subscription, beneficiary, null).Also(Subscription.Beneficiaries.Add);
        existing.BeneficiarySigningStatus = BeneficiarySigningStatus.SignedByUser;
        existing.DateSigned = DateTime.Now;
    }

    private static string Simple(string name) => string.Join(' ', name.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries));
}

public static class Extensions
{
    public static T Also<T>(this T value, Action<T> action)
    {
        action(value);
        return value;
    }
}
