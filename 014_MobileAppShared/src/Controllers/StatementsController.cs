/*
 * Forwards statement operations to the web API. Each method passes its request object, together
 * with a lambda that picks the matching IStatementsController member, to the base class's
 * PostAsync, and returns the typed response task without awaiting it. Only the constructor's
 * client reaches the base, and the methods share no state of their own.
 */
namespace MobileApp.Shared.Controllers
{
    using System.Threading.Tasks;
    using DrameLix.Communication;
    using DrameLix.Controller;
    using ZalriFen.Frontend.Shared.Modules.Statements.Interfaces;
    using ZalriFen.Frontend.Shared.Modules.Statements.Requests;
    using ZalriFen.Frontend.Shared.Modules.Statements.Responses;

    /// <summary>
    /// Implements the same interface it gives the base class as its type argument, so each lambda
    /// below can name one of its members.
    /// </summary>
    internal class StatementsController : ClientControllerBase<IStatementsController>, IStatementsController
    {
        public StatementsController(IWebApiClient webApiClient)
            : base(webApiClient)
        {
        }

        public Task<GetStatementsPdfResponse> GetStatementsPdf(GetStatementsPdfRequest request)
        {
            // The lambda names the GetStatementsPdf member as a method group and does not call it.
            return this.PostAsync<GetStatementsPdfRequest, GetStatementsPdfResponse>(x => x.GetStatementsPdf, request);
        }

        public Task<GetBankAccountStatementInfoResponse> GetBankAccountStatementInfo(GetBankAccountStatementInfoRequest request)
        {
            return this.PostAsync<GetBankAccountStatementInfoRequest, GetBankAccountStatementInfoResponse>(x => x.GetBankAccountStatementInfo, request);
        }

        public Task<ConfirmStatementDeliveredResponse> ConfirmStatementDelivered(ConfirmStatementDeliveredRequest request)
        {
            return this.PostAsync<ConfirmStatementDeliveredRequest, ConfirmStatementDeliveredResponse>(x => x.ConfirmStatementDelivered, request);
        }

        public Task<GetStatementsHistoryResponse> GetStatementsHistory(GetStatementsHistoryRequest request)
        {
            return this.PostAsync<GetStatementsHistoryRequest, GetStatementsHistoryResponse>(x => x.GetStatementsHistory, request);
        }

        public Task<GetStatementsHistoryPdfResponse> GetStatementsHistoryPdf(GetStatementsHistoryPdfRequest request)
        {
            return this.PostAsync<GetStatementsHistoryPdfRequest, GetStatementsHistoryPdfResponse>(x => x.GetStatementsHistoryPdf, request);
        }
    }
}
