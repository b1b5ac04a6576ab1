/*
 * Builds an account's timeline from the transactions controller. GetTransactions maps one page of
 * booked transactions to Transaction objects with the account's IBAN and reports whether more
 * pages follow. GetTransactionsInProgress makes one call for all given IBANs and splits the
 * not-yet-booked entries by type into in-progress and scheduled lists. Cancelling a scheduled
 * transaction is a two-step sign flow. The start sends a challenge over the hashed id, amount and
 * execution date and replaces the installation file. The finish signs the start response's
 * challenge and maps its code to an AuthenticationVerifyAction.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;

namespace MobileApp.Shared.Services;

/// <summary>
/// An account's timeline: its booked transactions page by page, the ones still in progress or
/// scheduled, their details, and cancelling a scheduled one.
/// </summary>
public class TransactionService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    ITransactionsController transactionsController) : BaseService(platform, logHandler, installationProcessor, securityApi), ITransactionService
{
    /// <summary>
    /// One page of booked transactions (page 0 is the newest) and whether more pages follow. A
    /// failed call gives no transactions and no more pages.
    /// </summary>
    public async Task<Tuple<bool, ICollection<Transaction>>> GetTransactions(BankAccountModel account, int page, TransactionsFilterModel? searchOptions = null)
    {
        var response = await transactionsController.GetTransactions(new GetTransactionsRequest
        {
            BankAccountNumber = account.BankAccountNumberIban,
            PagePosition = page,
            PagerFilter = searchOptions
        });

        if (response?.ResultCode != GeneralResultCode.Success)
        {
            // Reports no further pages, so paging stops after a failed page instead of asking for
            // the next one.
            return Tuple.Create(false, (ICollection<Transaction>)new List<Transaction>());
        }

        // Each model is mapped together with the account's IBAN, which is passed in rather than
        // read from the model.
        var transactions = (response.Transactions ?? []).Select(model => Transaction.From(model, account.BankAccountNumberIban)).ToList();
        return Tuple.Create(response.MoreAvailable, (ICollection<Transaction>)transactions);
    }

    /// <summary>
    /// The accounts' transactions not yet booked: first those being processed, then those waiting
    /// for their execution date (scheduled).
    /// </summary>
    public async Task<Tuple<ICollection<Transaction>, ICollection<Transaction>>> GetTransactionsInProgress(bool includeInProgress, bool includeScheduled, IEnumerable<string> ibans)
    {
        var response = await transactionsController.GetTransactionsInProgress(new GetTransactionsInProgressRequest { BankAccountNumbers = ibans.ToList() });
        // A failed call gives an empty list, and both returned collections are then empty.
        var all = response?.ResultCode == GeneralResultCode.Success ? response.Transactions ?? [] : [];

        var scheduled = includeScheduled
            ? all.Where(model => model.Type == TransactionInProgressType.WaitingForExecutionDate).Select(model => Transaction.From(model, true)).ToList()
            : [];
        var inProgress = includeInProgress
            ? all.Where(model => model.Type != TransactionInProgressType.WaitingForExecutionDate && model.Type != TransactionInProgressType.Deleted).Select(model => Transaction.From(model, false)).ToList()
            : [];

        return Tuple.Create((ICollection<Transaction>)inProgress, (ICollection<Transaction>)scheduled);
    }

    public Task<GetTransactionDetailResponse> GetTransactionDetails(string iban, string hashedId)
    {
        return transactionsController.GetTransactionDetail(new GetTransactionDetailRequest { BankAccountNumber = iban, TransactionHashedId = hashedId });
    }

    public async Task<ControllerResult<DeleteTransactionInProgressSignStartResponse>> DeleteScheduledTransactionSignStart(Transaction scheduledTransaction, string installationFileName, byte[] installationFileByteArray)
    {
        var response = await transactionsController.DeleteTransactionInProgressSignStart(new DeleteTransactionInProgressSignStartRequest
        {
            BankAccountNumber = scheduledTransaction.BankAccountNumber,
            HashedId = scheduledTransaction.HashedId,
            ClientCalculatedChallenge = CalculateChallenge(SecurityApi, scheduledTransaction.HashedId, scheduledTransaction.Amount, scheduledTransaction.ExecutionDate),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileByteArray),
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable()
        });

        // Done before the result is built, and with a null installation-file result when the
        // response is null.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<DeleteTransactionInProgressSignFinishResponse>> DeleteScheduledTransactionSignFinish(DeleteTransactionInProgressSignStartResponse response, string pin, AuthenticationMethod authenticationMethod)
    {
        var finishResponse = await transactionsController.DeleteTransactionInProgressSignFinish(new DeleteTransactionInProgressSignFinishRequest
        {
            Signature = GetSignature(pin, response.ChallengeRequestSignatureApp, response.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        // The finish code is mapped to an AuthenticationVerifyAction before it is wrapped.
        return CreateControllerResult(finishResponse, finishResponse?.Message, MapResultCode(finishResponse?.ResultCode));
    }

    private static AuthenticationVerifyAction? MapResultCode(DeleteTransactionInProgressSignFinishResultCode? resultCode)
    {
        // An unmatched code, not only a known error, maps to LogoutAndBlock.
        return resultCode switch
        {
            null => null,
            DeleteTransactionInProgressSignFinishResultCode.Success => AuthenticationVerifyAction.Success,
            DeleteTransactionInProgressSignFinishResultCode.ErrorRetryAllowed => AuthenticationVerifyAction.Retry,
            _ => AuthenticationVerifyAction.LogoutAndBlock
        };
    }
}
