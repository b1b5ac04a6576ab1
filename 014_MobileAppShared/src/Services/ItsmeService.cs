/*
 * Starts and finishes itsme identification through two controllers. The create calls open an itsme
 * session for onboarding or for registration. After itsme returns, the reference id from that flow
 * fetches the outcome. GetUserInfo and GetRegistrationInfo map their own result code enums onto
 * GeneralResultCode before building the result, so CreateControllerResult sees only Success or
 * Error.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Processors;
using DrameLix;
using DrameLix.Logging;
using NorroTor;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Enums;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.Registration.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Registration.Requests;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;

namespace MobileApp.Shared.Services;

/// <summary>
/// Identification with itsme, for becoming a customer (onboarding) or for enrolling this device
/// (registration): the itsme session to open, and what itsme told the bank afterwards.
/// </summary>
public class ItsmeService(IPlatform platform, ILogHandler logHandler, IInstallationProcessor installationProcessor, ISecurityApi securityApi,
    IOnBoardingController onBoardingController, IRegistrationController registrationController)
    : BaseService(platform, logHandler, installationProcessor, securityApi), IItsmeService
{
    public async Task<ControllerResult<CreateItsMeSessionResponse>> CreateOnboardingSession()
    {
        // Direct deep links are always declared supported, and the registration session sends the
        // same flag.
        var response = await onBoardingController.CreateItsMeSession(new CreateItsMeSessionRequest { IsDirectDeepLinkSupported = true });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    public async Task<ControllerResult<CreateItsMeSessionRegistrationResponse>> CreateRegistrationSession()
    {
        var response = await registrationController.CreateItsMeSessionRegistration(new CreateItsMeSessionRegistrationRequest { IsDirectDeepLinkSupported = true });
        return CreateControllerResult(response, response?.Message, response?.ResultCode);
    }

    /// <summary>
    /// Anything but Success (a refusal, itsme cancelled or failed) is an error with the server's
    /// message.
    /// </summary>
    public async Task<ControllerResult<GetItsMeUserInfoResponse>> GetUserInfo(string referenceId)
    {
        var response = await onBoardingController.GetItsMeUserInfo(new GetItsMeUserInfoRequest { ItsMeReferenceId = referenceId });
        // Only Success of GetItsMeUserInfoResultCode becomes GeneralResultCode.Success. Every
        // other code, and a null response with no code, is mapped to Error.
        return CreateControllerResult(response, response?.Message, response?.ResultCode == GetItsMeUserInfoResultCode.Success ? GeneralResultCode.Success : GeneralResultCode.Error);
    }

    public async Task<ControllerResult<GetItsmeRegistrationInfoResponse>> GetRegistrationInfo(string referenceId)
    {
        var response = await registrationController.GetItsmeRegistrationInfo(new GetItsmeRegistrationInfoRequest { ItsMeReferenceId = referenceId });
        // The same mapping is used with the registration result codes: every other code, and a
        // null response, becomes Error.
        return CreateControllerResult(response, response?.Message, response?.ResultCode == GetItsmeRegistrationCodesResultCode.Success ? GeneralResultCode.Success : GeneralResultCode.Error);
    }
}
