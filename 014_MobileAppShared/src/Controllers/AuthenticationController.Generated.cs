/*
 * Implements the payment files controller contract on the client side by handing each request to
 * the base class's PostAsync. PostAsync receives the request object and a lambda that names the
 * matching interface member. No state is kept here beyond what the constructor passes to the base.
 * Seven operations go through PostAsync. The configuration lookup and the verification-of-payee
 * opt-out update are not offered by this client and throw instead.
 */
using System.Net.Http.Json;
using DrameLix.Communication;
using DrameLix.Controller;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The same interface is both the generic argument of the base and the contract this class
/// implements, so the compiler checks each lambda such as x =&gt; x.GetPaymentFiles against a
/// member this class provides.
/// </summary>
internal class PaymentFilesController : ClientControllerBase<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Interfaces.IPaymentFilesController>, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Interfaces.IPaymentFilesController
{
    /// <summary>
    /// The web API client is used only by the base; this class never touches it directly and does
    /// no check of its own.
    /// </summary>
    public PaymentFilesController(IWebApiClient webApiClient) : base(webApiClient)
    {
    }

    /// <summary>
    /// Every forwarding method follows one pattern: the request and response types are PostAsync's
    /// type arguments, and the base's task is returned without awaiting, so its result or fault
    /// reaches the caller unchanged.
    /// </summary>
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFilesResponse> GetPaymentFiles(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFilesRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFilesRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFilesResponse>(x => x.GetPaymentFiles, request);
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFileDetailResponse> GetPaymentFileDetail(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFileDetailRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFileDetailRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFileDetailResponse>(x => x.GetPaymentFileDetail, request);
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFileSubsetDetailResponse> GetPaymentFileSubsetDetail(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFileSubsetDetailRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFileSubsetDetailRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFileSubsetDetailResponse>(x => x.GetPaymentFileSubsetDetail, request);
    /// <summary>
    /// Sign start and sign finish are separate calls with separate request types; nothing here
    /// links them or enforces their order, so the caller must carry any data from one to the other.
    /// </summary>
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.SignPaymentFilesSignStartResponse> SignPaymentFilesSignStart(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.SignPaymentFilesSignStartRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.SignPaymentFilesSignStartRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.SignPaymentFilesSignStartResponse>(x => x.SignPaymentFilesSignStart, request);
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.SignPaymentFilesSignFinishResponse> SignPaymentFilesSignFinish(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.SignPaymentFilesSignFinishRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.SignPaymentFilesSignFinishRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.SignPaymentFilesSignFinishResponse>(x => x.SignPaymentFilesSignFinish, request);
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.ExecutePaymentFilesResponse> ExecutePaymentFiles(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.ExecutePaymentFilesRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.ExecutePaymentFilesRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.ExecutePaymentFilesResponse>(x => x.ExecutePaymentFiles, request);
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.DeletePaymentFilesResponse> DeletePaymentFiles(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.DeletePaymentFilesRequest request) => PostAsync<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.DeletePaymentFilesRequest, ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.DeletePaymentFilesResponse>(x => x.DeletePaymentFiles, request);

    /// <summary>
    /// This is not an async method, so the NotSupportedException is thrown at the moment of the
    /// call, before any task exists. A caller that stores the task to await later gets the
    /// exception at the call site instead.
    /// </summary>
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.GetPaymentFileConfigResponse> GetPaymentFileConfig(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.GetPaymentFileConfigRequest request) => throw new NotSupportedException();
    /// <summary>
    /// Like the configuration lookup, this opt-out update never reaches PostAsync and fails at once
    /// when called.
    /// </summary>
    public Task<ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses.UpdatePaymentFileIsVerificationOfPayeeOptOutResponse> UpdatePaymentFileIsVerificationOfPayeeOptOut(ZalriFen.Frontend.Shared.Modules.PaymentFiles.Requests.UpdatePaymentFileIsVerificationOfPayeeOptOutRequest request) => throw new NotSupportedException();
}
