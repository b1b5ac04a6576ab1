/*
 * Wraps the XS2A controller. Consent info is read by identifier, AIS or PIS details by consent id,
 * and a consent is signed in two steps. The sign start sends a challenge the caller has already
 * computed, together with the installation file info and whether biometrics are available, then
 * passes the response's installation file result to ReplaceInstallationFile under the same name.
 * The matching sign finish builds the signature from the pin and from the start response's
 * Challenge and installation file result, so it needs that start response. Every call ends in
 * CreateControllerResult with the response's message and result code.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;
using ZalriFen.Frontend.Shared.Modules.XS2A.Interfaces;
using ZalriFen.Frontend.Shared.Modules.XS2A.Requests;
using ZalriFen.Frontend.Shared.Modules.XS2A.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Third parties (PSD2) asking for access to accounts (AIS) or to make payments (PIS): what they ask
/// for and the user's signed consent.
/// </summary>
public class XS2AService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IXS2AController xs2aController) : BaseService(platform, logHandler, installationProcessor, securityApi), IXS2AService
{
    public async Task<ControllerResult<GetConsentInfoResponse>> GetConsentInfo(string xs2aIdentifier)
    {
        var response = await xs2aController.GetConsentInfo(new GetConsentInfoRequest { XS2AIdentifier = xs2aIdentifier });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// The AIS and PIS details are fetched by the numeric consent id, whereas consent info and
    /// signing go by the XS2A identifier string.
    /// </summary>
    public async Task<ControllerResult<GetAisInfoResponse>> GetAisInfo(int consentId)
    {
        var response = await xs2aController.GetAisInfo(new GetAisInfoRequest { ConsentId = consentId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<GetPisInfoResponse>> GetPisInfo(int consentId)
    {
        var response = await xs2aController.GetPisInfo(new GetPisInfoRequest { ConsentId = consentId });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// challenge is used as given; the signers compute it with CalculateChallenge before calling.
    /// </summary>
    public async Task<ControllerResult<AisSignStartResponse>> AisSignStart(string xs2aIdentifier, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        var response = await xs2aController.AisSignStart(new AisSignStartRequest
        {
            XS2AIdentifier = xs2aIdentifier,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        // Runs whether or not the call succeeded; with a null response it gets a null installation
        // file result.
        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<PisSignStartResponse>> PisSignStart(string xs2aIdentifier, string challenge, string installationFileName, byte[] installationFileBytes)
    {
        var response = await xs2aController.PisSignStart(new PisSignStartRequest
        {
            XS2AIdentifier = xs2aIdentifier,
            ClientCalculatedChallenge = challenge,
            BiometricAuthenticationAvailable = IsBiometricAuthenticationAvailable(),
            InstallationFileInfo = GetInstallationFileInfo(installationFileName, installationFileBytes)
        });

        ReplaceInstallationFile(response?.InstallationFileResult, installationFileName);
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// signStartResponse must be the response of AisSignStart, since its Challenge and installation
    /// file result feed GetSignature; if it is null, reading those members throws.
    /// </summary>
    public async Task<ControllerResult<AisSignFinishResponse>> AisSignFinish(AisSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin)
    {
        var response = await xs2aController.AisSignFinish(new AisSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// Works like AisSignFinish, for a payment, and is built from the PisSignStart response.
    /// </summary>
    public async Task<ControllerResult<PisSignFinishResponse>> PisSignFinish(PisSignStartResponse signStartResponse, AuthenticationMethod authenticationMethod, string pin)
    {
        var response = await xs2aController.PisSignFinish(new PisSignFinishRequest
        {
            Signature = GetSignature(pin, signStartResponse.Challenge, signStartResponse.InstallationFileResult, authenticationMethod),
            AuthenticationMethod = authenticationMethod
        });

        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }
}
