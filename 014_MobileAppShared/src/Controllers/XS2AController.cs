/*
 * Implements IXS2AController on the client side by sending each of its eight requests as a POST
 * through the inherited PostAsync helper. The class keeps no state of its own: the web API client
 * from the primary constructor goes straight to ClientControllerBase. Each task is returned
 * without being awaited, so results and failures reach the caller through that task.
 */
using System.Net.Http.Json;
using System.Web;
using QuaroNo;
using DrameLix.Communication;
using ZalriFen.Frontend.Shared.Modules.XS2A.Interfaces;
using ZalriFen.Frontend.Shared.Modules.XS2A.Requests;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;
using DrameLix.Controller;

namespace MobileApp.Shared.Controllers;

internal class XS2AController(IWebApiClient webApiClient) : ClientControllerBase<IXS2AController>(webApiClient), IXS2AController
{
    /// <summary>
    /// Every method has this same shape: a lambda naming the matching IXS2AController member is
    /// passed to PostAsync together with the request. A new endpoint is added as another member of
    /// this form.
    /// </summary>
    public Task<GetConsentInfoResponse> GetConsentInfo(GetConsentInfoRequest request)
        => PostAsync<GetConsentInfoRequest, GetConsentInfoResponse>(x => x.GetConsentInfo, request);

    public Task<GetAisInfoResponse> GetAisInfo(GetAisInfoRequest request)
        => PostAsync<GetAisInfoRequest, GetAisInfoResponse>(x => x.GetAisInfo, request);

    public Task<GetPisInfoResponse> GetPisInfo(GetPisInfoRequest request)
        => PostAsync<GetPisInfoRequest, GetPisInfoResponse>(x => x.GetPisInfo, request);

    /// <summary>
    /// No field ties a start call to its finish call. Anything that must carry over from
    /// AisSignStart to AisSignFinish travels in the request and response objects.
    /// </summary>
    public Task<AisSignStartResponse> AisSignStart(AisSignStartRequest request)
        => PostAsync<AisSignStartRequest, AisSignStartResponse>(x => x.AisSignStart, request);

    public Task<PisSignStartResponse> PisSignStart(PisSignStartRequest request)
        => PostAsync<PisSignStartRequest, PisSignStartResponse>(x => x.PisSignStart, request);

    public Task<AisSignFinishResponse> AisSignFinish(AisSignFinishRequest request)
        => PostAsync<AisSignFinishRequest, AisSignFinishResponse>(x => x.AisSignFinish, request);

    public Task<PisSignFinishResponse> PisSignFinish(PisSignFinishRequest request)
        => PostAsync<PisSignFinishRequest, PisSignFinishResponse>(x => x.PisSignFinish, request);

    public Task<CancelAuthenticationResponse> CancelAuthentication(CancelAuthenticationRequest request)
        => PostAsync<CancelAuthenticationRequest, CancelAuthenticationResponse>(x => x.CancelAuthentication, request);
}
