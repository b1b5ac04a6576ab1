/*
 * Declares the asynchronous Payconiq enrollment contract, extending IController, with one request
 * and a Task of one response for each member.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Requests;
using ZalriFen.Frontend.Shared.Modules.Payconiq.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Interfaces
{
    public interface IPayconiqController : IController
    {
        Task<GetPayconiqEnrollmentBankAccountsResponse> GetPayconiqEnrollmentBankAccounts(
            GetPayconiqEnrollmentBankAccountsRequest request);
        Task<GetPayconiqKycInfoResponse>             GetPayconiqKycInfo(GetPayconiqKycInfoRequest request);
        /// <summary>
        /// Enrollment signing is split into a Start member and a Finish member, each with its own
        /// request and response types.
        /// </summary>
        Task<PayconiqEnrollmentSignStartResponse>    PayconiqEnrollmentSignStart(PayconiqEnrollmentSignStartRequest request);
        Task<PayconiqEnrollmentSignFinishResponse>   PayconiqEnrollmentSignFinish(PayconiqEnrollmentSignFinishRequest request);
    }
}
