/*
 * Exposes the mobile payment operations of IMobilePaymentController on the client by handing each
 * call to the inherited PostAsync helper, built on the web API client given at construction. Every
 * method is a one-line pass-through with no state or request checks, so results and failures come
 * from the base class and the client.
 */
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Interfaces;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The interface serves both as the base type argument and as the implemented contract, so the
/// member selectors below are written against the same interface this class fulfils.
/// </summary>
internal class MobilePaymentController(IWebApiClient webApiClient) : ClientControllerBase<IMobilePaymentController>(webApiClient), IMobilePaymentController
{
    /// <summary>
    /// Each line pairs one request type, one response type and the selector for the interface
    /// member of the same name. A new operation needs all three kept consistent.
    /// </summary>
    public Task<StartMobilePaymentResponse> StartMobilePayment(StartMobilePaymentRequest request) => PostAsync<StartMobilePaymentRequest, StartMobilePaymentResponse>((x) => x.StartMobilePayment, request);
    public Task<RetrieveMobilePaymentResponse> RetrieveMobilePayment(RetrieveMobilePaymentRequest request) => PostAsync<RetrieveMobilePaymentRequest, RetrieveMobilePaymentResponse>((x) => x.RetrieveMobilePayment, request);
    public Task<InitiateMobilePaymentResponse> InitiateMobilePayment(InitiateMobilePaymentRequest request) => PostAsync<InitiateMobilePaymentRequest, InitiateMobilePaymentResponse>((x) => x.InitiateMobilePayment, request);
    public Task<GetDataMobilePaymentResponse> GetDataMobilePayment(GetDataMobilePaymentRequest request) => PostAsync<GetDataMobilePaymentRequest, GetDataMobilePaymentResponse>((x) => x.GetDataMobilePayment, request);
    public Task<CancelMobilePaymentResponse> CancelMobilePayment(CancelMobilePaymentRequest request) => PostAsync<CancelMobilePaymentRequest, CancelMobilePaymentResponse>((x) => x.CancelMobilePayment, request);
    /// <summary>
    /// The payment-signing and balance-signing operations each come as separate GetConfig, Start
    /// and Finish requests, and nothing here enforces an order among them.
    /// </summary>
    public Task<MobilePaymentSignGetConfigResponse> MobilePaymentSignGetConfig(MobilePaymentSignGetConfigRequest request) => PostAsync<MobilePaymentSignGetConfigRequest, MobilePaymentSignGetConfigResponse>((x) => x.MobilePaymentSignGetConfig, request);
    public Task<MobilePaymentSignStartResponse> MobilePaymentSignStart(MobilePaymentSignStartRequest request) => PostAsync<MobilePaymentSignStartRequest, MobilePaymentSignStartResponse>((x) => x.MobilePaymentSignStart, request);
    public Task<MobilePaymentSignFinishResponse> MobilePaymentSignFinish(MobilePaymentSignFinishRequest request) => PostAsync<MobilePaymentSignFinishRequest, MobilePaymentSignFinishResponse>((x) => x.MobilePaymentSignFinish, request);
    public Task<ShowBalanceSignGetConfigResponse> ShowBalanceSignGetConfig(ShowBalanceSignGetConfigRequest request) => PostAsync<ShowBalanceSignGetConfigRequest, ShowBalanceSignGetConfigResponse>((x) => x.ShowBalanceSignGetConfig, request);
    public Task<ShowBalanceSignStartResponse> ShowBalanceSignStart(ShowBalanceSignStartRequest request) => PostAsync<ShowBalanceSignStartRequest, ShowBalanceSignStartResponse>((x) => x.ShowBalanceSignStart, request);
    public Task<ShowBalanceSignFinishResponse> ShowBalanceSignFinish(ShowBalanceSignFinishRequest request) => PostAsync<ShowBalanceSignFinishRequest, ShowBalanceSignFinishResponse>((x) => x.ShowBalanceSignFinish, request);
    /// <summary>
    /// HideBalance is a single request with no signing steps alongside it.
    /// </summary>
    public Task<HideBalanceResponse> HideBalance(HideBalanceRequest request) => PostAsync<HideBalanceRequest, HideBalanceResponse>((x) => x.HideBalance, request);
}
