/*
 * Declares the asynchronous XS2A calls. Consent info is looked up by string identifier, while AIS
 * and PIS details are fetched by numeric consent id. Each of AIS and PIS has a two-step sign flow,
 * and every call returns its response wrapped in ControllerResult.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;

namespace MobileApp.Shared.Services;

public interface IXS2AService
{
    Task<ControllerResult<GetConsentInfoResponse>> GetConsentInfo(string xs2aIdentifier);
    Task<ControllerResult<GetAisInfoResponse>> GetAisInfo(int consentId);
    Task<ControllerResult<GetPisInfoResponse>> GetPisInfo(int consentId);
    /// <summary>
    /// Start sends the challenge together with the installation file's name and raw bytes.
    /// </summary>
    Task<ControllerResult<AisSignStartResponse>> AisSignStart(string xs2aIdentifier, string challenge, string installationFileName, byte[] installationFileBytes);
    Task<ControllerResult<PisSignStartResponse>> PisSignStart(string xs2aIdentifier, string challenge, string installationFileName, byte[] installationFileBytes);
    /// <summary>
    /// Finish takes the response object from the matching start call, so AisSignStart must complete
    /// first; PisSignFinish pairs with PisSignStart the same way.
    /// </summary>
    Task<ControllerResult<AisSignFinishResponse>> AisSignFinish(AisSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin);
    Task<ControllerResult<PisSignFinishResponse>> PisSignFinish(PisSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin);
}
