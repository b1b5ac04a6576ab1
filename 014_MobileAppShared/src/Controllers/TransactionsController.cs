/*
 * Exposes the transaction operations of ITransactionsController to the mobile client by turning
 * each interface method into a single PostAsync call on the inherited base controller. Each call
 * passes its request together with a lambda that picks the matching interface member, and returns
 * the typed response task unchanged. No results are cached or altered here.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Transactions.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Transactions.Request;
using ZalriFen.Frontend.Shared.Modules.Transactions.Response;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The primary constructor hands webApiClient straight to the base class, and this class declares
/// no fields of its own, so every call shares only what the base keeps.
/// </summary>
internal class TransactionsController(IWebApiClient webApiClient) : ClientControllerBase<ITransactionsController>(webApiClient), ITransactionsController
{
    public Task<GetTransactionsResponse> GetTransactions(GetTransactionsRequest request)
        => PostAsync<GetTransactionsRequest, GetTransactionsResponse>(x => x.GetTransactions,request);
    
    public Task<GetTransactionsInProgressResponse> GetTransactionsInProgress(GetTransactionsInProgressRequest request)
        => PostAsync<GetTransactionsInProgressRequest, GetTransactionsInProgressResponse>(x => x.GetTransactionsInProgress,request);
    
    /// <summary>
    /// Start and Finish are two independent POSTs: nothing here requires Start to run first or
    /// passes data from its response into the Finish request, so the caller must do both.
    /// </summary>
    public Task<DeleteTransactionInProgressSignStartResponse> DeleteTransactionInProgressSignStart(DeleteTransactionInProgressSignStartRequest request)
        => PostAsync<DeleteTransactionInProgressSignStartRequest, DeleteTransactionInProgressSignStartResponse>(x => x.DeleteTransactionInProgressSignStart,request);
    
    public Task<DeleteTransactionInProgressSignFinishResponse> DeleteTransactionInProgressSignFinish(DeleteTransactionInProgressSignFinishRequest request)
        => PostAsync<DeleteTransactionInProgressSignFinishRequest, DeleteTransactionInProgressSignFinishResponse>(x => x.DeleteTransactionInProgressSignFinish,request);
    
    public Task<GetTransactionDetailResponse> GetTransactionDetail(GetTransactionDetailRequest request)
        => PostAsync<GetTransactionDetailRequest, GetTransactionDetailResponse>(x => x.GetTransactionDetail,request);
}
