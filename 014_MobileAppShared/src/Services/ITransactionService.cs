/*
 * Declares transaction reads and deletion of scheduled transactions. Transactions are paged per
 * bank account with optional filters, pending and scheduled ones come back together for a set of
 * IBANs, and deleting a scheduled transaction is signed in two steps.
 */
using MobileApp.Shared.Models.Accounts.Details.Timeline;
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;

namespace MobileApp.Shared.Services;

public interface ITransactionService
{
    /// <summary>
    /// The tuple holds a bool first and the collection second; page selects which page of the
    /// account's transactions is fetched.
    /// </summary>
    Task<Tuple<bool, ICollection<Transaction>>> GetTransactions(BankAccountModel account, int page, TransactionsFilterModel? searchOptions = null);
    /// <summary>
    /// Returns two collections in one tuple; the two flags choose which kinds are included for the
    /// given IBANs.
    /// </summary>
    Task<Tuple<ICollection<Transaction>, ICollection<Transaction>>> GetTransactionsInProgress(bool includeInProgress, bool includeScheduled, IEnumerable<string> ibans);
    Task<GetTransactionDetailResponse> GetTransactionDetails(string iban, string hashedId);
    Task<ControllerResult<DeleteTransactionInProgressSignStartResponse>> DeleteScheduledTransactionSignStart(Transaction scheduledTransaction, string installationFileName, byte[] installationFileByteArray);
    /// <summary>
    /// Takes the response of DeleteScheduledTransactionSignStart, so the start call must complete
    /// first.
    /// </summary>
    Task<ControllerResult<DeleteTransactionInProgressSignFinishResponse>> DeleteScheduledTransactionSignFinish(DeleteTransactionInProgressSignStartResponse response, string pin, AuthenticationMethod authenticationMethod);
}
