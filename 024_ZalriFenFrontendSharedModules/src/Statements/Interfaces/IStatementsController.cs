/*
 * Declares the statement operations that a controller exposes beyond IController: two PDF fetches,
 * bank account statement info, delivery confirmation and statement history. Each takes one request
 * object and returns a Task of its own response type.
 */
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Statements.Requests;
using ZalriFen.Frontend.Shared.Modules.Statements.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Interfaces
{
    public interface IStatementsController : IController
    {
        System.Threading.Tasks.Task<GetStatementsPdfResponse> GetStatementsPdf(GetStatementsPdfRequest request);

        System.Threading.Tasks.Task<GetBankAccountStatementInfoResponse> GetBankAccountStatementInfo(GetBankAccountStatementInfoRequest request);

        System.Threading.Tasks.Task<ConfirmStatementDeliveredResponse> ConfirmStatementDelivered(ConfirmStatementDeliveredRequest request);

        System.Threading.Tasks.Task<GetStatementsHistoryResponse> GetStatementsHistory(GetStatementsHistoryRequest request);

        /// <summary>
        /// The history PDF call has types separate from GetStatementsPdf, so the two results are
        /// not interchangeable.
        /// </summary>
        System.Threading.Tasks.Task<GetStatementsHistoryPdfResponse> GetStatementsHistoryPdf(GetStatementsHistoryPdfRequest request);
    }
}
