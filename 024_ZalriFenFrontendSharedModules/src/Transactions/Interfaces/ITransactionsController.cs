/*
 * Declares the transaction operations that a controller exposes beyond IController: listing
 * transactions and transactions in progress, and fetching one transaction's detail. It also
 * deletes a transaction in progress through a SignStart and SignFinish pair. Each call takes a
 * single request and returns a Task of its own response type.
 */
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Transactions.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces
{
    public interface ITransactionsController : IController
    {
        System.Threading.Tasks.Task<GetTransactionsResponse> GetTransactions(GetTransactionsRequest request);

        System.Threading.Tasks.Task<GetTransactionsInProgressResponse> GetTransactionsInProgress(GetTransactionsInProgressRequest request);

        System.Threading.Tasks.Task<DeleteTransactionInProgressSignStartResponse> DeleteTransactionInProgressSignStart(DeleteTransactionInProgressSignStartRequest request);

        System.Threading.Tasks.Task<DeleteTransactionInProgressSignFinishResponse> DeleteTransactionInProgressSignFinish(DeleteTransactionInProgressSignFinishRequest request);

        System.Threading.Tasks.Task<GetTransactionDetailResponse> GetTransactionDetail(GetTransactionDetailRequest request);
    }
}
