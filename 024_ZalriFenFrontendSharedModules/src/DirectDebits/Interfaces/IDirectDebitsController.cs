/*
 * Declares asynchronous direct debit calls: listing direct debits, fetching the transactions of
 * one, and changing one through a SignStart and SignFinish pair. Each takes one request and
 * returns a Task of its matching response.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Requests;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Responses;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Interfaces
{
    public interface IDirectDebitsController : IController
    {
        Task<GetDirectDebitsResponse> GetDirectDebits(GetDirectDebitsRequest request);
        Task<GetTransactionsForDirectDebitResponse> GetTransactionsForDirectDebit(GetTransactionsForDirectDebitRequest request);
        Task<ModifyDirectDebitSignStartResponse> ModifyDirectDebitSignStart(ModifyDirectDebitSignStartRequest request);
        Task<ModifyDirectDebitSignFinishResponse> ModifyDirectDebitSignFinish(ModifyDirectDebitSignFinishRequest request);
    }
}
