/*
 * Declares two session creations, one for onboarding and one for registration, and two lookups.
 * GetUserInfo and GetRegistrationInfo each take a reference id and return user or registration
 * info.
 */
using MobileApp.Shared.Models.Common;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;

namespace MobileApp.Shared.Services;

public interface IItsmeService
{
    Task<ControllerResult<CreateItsMeSessionResponse>> CreateOnboardingSession();

    Task<ControllerResult<CreateItsMeSessionRegistrationResponse>> CreateRegistrationSession();

    Task<ControllerResult<GetItsMeUserInfoResponse>> GetUserInfo(string referenceId);

    Task<ControllerResult<GetItsmeRegistrationInfoResponse>> GetRegistrationInfo(string referenceId);
}
