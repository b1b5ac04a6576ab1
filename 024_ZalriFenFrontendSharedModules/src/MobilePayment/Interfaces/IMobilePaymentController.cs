/*
 * Declares the asynchronous mobile payment contract, extending IController; every member takes one
 * request and returns a Task of its own response. Besides start, retrieve, initiate, data and
 * cancel members, it declares two signing groups of GetConfig, Start and Finish members. One group
 * is for payments and one is for showing the balance. HideBalance stands alone, with no signing
 * members of its own.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Interfaces
{
    public  interface IMobilePaymentController : IController
    {
        Task<StartMobilePaymentResponse> StartMobilePayment(StartMobilePaymentRequest request);
        Task<RetrieveMobilePaymentResponse> RetrieveMobilePayment(RetrieveMobilePaymentRequest request);
        Task<InitiateMobilePaymentResponse> InitiateMobilePayment(InitiateMobilePaymentRequest request);
        Task<GetDataMobilePaymentResponse> GetDataMobilePayment(GetDataMobilePaymentRequest request);
        Task<CancelMobilePaymentResponse> CancelMobilePayment(CancelMobilePaymentRequest request);
        /// <summary>
        /// Each signing step has its own request and response type, so the three steps of a group
        /// cannot share one request shape.
        /// </summary>
        Task<MobilePaymentSignGetConfigResponse> MobilePaymentSignGetConfig(MobilePaymentSignGetConfigRequest request);
        Task<MobilePaymentSignStartResponse> MobilePaymentSignStart(MobilePaymentSignStartRequest request);
        Task<MobilePaymentSignFinishResponse> MobilePaymentSignFinish(MobilePaymentSignFinishRequest request);
        Task<ShowBalanceSignGetConfigResponse> ShowBalanceSignGetConfig(ShowBalanceSignGetConfigRequest request);
        Task<ShowBalanceSignStartResponse> ShowBalanceSignStart(ShowBalanceSignStartRequest request);
        Task<ShowBalanceSignFinishResponse> ShowBalanceSignFinish(ShowBalanceSignFinishRequest request);
        Task<HideBalanceResponse> HideBalance(HideBalanceRequest request);
    }
}
