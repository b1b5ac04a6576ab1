/*
 * Implements IDirectDebitsController on the client. Each of its four operations goes to the
 * inherited PostAsync with a lambda that names the matching interface member, and the resulting
 * task is returned without being awaited.
 */
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Interfaces;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The class has no fields, so nothing carries over from ModifyDirectDebitSignStart to
/// ModifyDirectDebitSignFinish. Whatever links the two calls has to travel in the request objects
/// the caller supplies.
/// </summary>
internal class DirectDebitsController(IWebApiClient webApiClient) : ClientControllerBase<IDirectDebitsController>(webApiClient), IDirectDebitsController
{
    public Task<GetDirectDebitsResponse> GetDirectDebits(GetDirectDebitsRequest request)
    {
        return PostAsync<GetDirectDebitsRequest, GetDirectDebitsResponse>(
            x => x.GetDirectDebits, request);
    }

    /// <summary>
    /// Nothing here selects the direct debit. Which one the transactions belong to is carried only
    /// in the request object.
    /// </summary>
    public Task<GetTransactionsForDirectDebitResponse> GetTransactionsForDirectDebit(GetTransactionsForDirectDebitRequest request)
    {
        return PostAsync<GetTransactionsForDirectDebitRequest, GetTransactionsForDirectDebitResponse>(
            x => x.GetTransactionsForDirectDebit, request);
    }

    public Task<ModifyDirectDebitSignStartResponse> ModifyDirectDebitSignStart(ModifyDirectDebitSignStartRequest request)
    {
        return PostAsync<ModifyDirectDebitSignStartRequest, ModifyDirectDebitSignStartResponse>(
            x => x.ModifyDirectDebitSignStart, request);
    }

    public Task<ModifyDirectDebitSignFinishResponse> ModifyDirectDebitSignFinish(ModifyDirectDebitSignFinishRequest request)
    {
        return PostAsync<ModifyDirectDebitSignFinishRequest, ModifyDirectDebitSignFinishResponse>(
            x => x.ModifyDirectDebitSignFinish, request);
    }
}
