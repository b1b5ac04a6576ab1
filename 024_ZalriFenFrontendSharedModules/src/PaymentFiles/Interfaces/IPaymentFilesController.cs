/*
 * Declares the asynchronous payment files contract, extending IController; each member takes one
 * request and returns a Task of its own response. It covers a list read, file and subset detail
 * reads, a signing pair of Start and Finish members, execute and delete members, a config read,
 * and an update of the verification of payee opt-out flag.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Interfaces
{
    public interface IPaymentFilesController : IController
    {
        Task<GetPaymentFilesResponse> GetPaymentFiles(GetPaymentFilesRequest request);
        Task<GetPaymentFileDetailResponse> GetPaymentFileDetail(GetPaymentFileDetailRequest request);
        Task<GetPaymentFileSubsetDetailResponse> GetPaymentFileSubsetDetail(GetPaymentFileSubsetDetailRequest request);
        /// <summary>
        /// Signing is split into a Start member and a Finish member, each with its own request and
        /// response.
        /// </summary>
        Task<SignPaymentFilesSignStartResponse> SignPaymentFilesSignStart(SignPaymentFilesSignStartRequest request);
        Task<SignPaymentFilesSignFinishResponse> SignPaymentFilesSignFinish(SignPaymentFilesSignFinishRequest request);
        Task<ExecutePaymentFilesResponse> ExecutePaymentFiles(ExecutePaymentFilesRequest request);
        Task<DeletePaymentFilesResponse> DeletePaymentFiles(DeletePaymentFilesRequest request);
        Task<GetPaymentFileConfigResponse> GetPaymentFileConfig(GetPaymentFileConfigRequest request);
        Task<UpdatePaymentFileIsVerificationOfPayeeOptOutResponse> UpdatePaymentFileIsVerificationOfPayeeOptOut(UpdatePaymentFileIsVerificationOfPayeeOptOutRequest request);
    }
}
