/*
 * Declares device registration: starting a registration of a given type, checking subscription and
 * installation numbers, checking a security code, and confirming with a biometrics choice.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.Registration.Enums;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;

namespace MobileApp.Shared.Services;

public interface IRegistrationService
{
    Task<ControllerResult<StartRegistrationResponse>> StartRegistration(RegistrationType registrationType);
    Task<ControllerResult<PostRegistrationCodesResponse>> CheckRegistrationNumbers(string subscriptionNumber, string installationNumber);
    Task<ControllerResult<PostPasswordResponse>> CheckSecurityCode(RegistrationType registrationType, string securityCode);
    /// <summary>
    /// The security code is passed again at confirmation, together with whether biometrics is
    /// enabled.
    /// </summary>
    Task<ControllerResult<ConfirmRegistrationResponse>> CheckConfirmationCodeStatus(bool isBiometricsEnabled, string securityCode);
}
