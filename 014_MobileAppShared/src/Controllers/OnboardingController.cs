/*
 * Client-side implementation of the onboarding contract in which every operation forwards its
 * request object to the inherited PostAsync, along with a lambda that picks the matching member of
 * IOnBoardingController. No method adds logic, validation or state of its own. Each returns the
 * task from PostAsync as is, so results and failures come from the base class and the web API
 * client it was given.
 */
namespace MobileApp.Shared.Controllers
{
    using DrameLix.Communication;
    using DrameLix.Controller;
    using ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces;
    using ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests;
    using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;

    internal class OnboardingController : ClientControllerBase<IOnBoardingController>, IOnBoardingController
    {
        /// <summary>
        /// The client is only handed to the base constructor; this class keeps no field of its own.
        /// </summary>
        public OnboardingController(IWebApiClient webApiClient)
            : base(webApiClient)
        {
        }

        public Task<StartOnBoardingResponse> StartOnBoarding(StartOnBoardingRequest request)
        {
            // The lambda returns the StartOnBoarding method group rather than calling it, so it
            // only tells PostAsync which operation is meant; the request goes on unchecked, null
            // included.
            return PostAsync<StartOnBoardingRequest, StartOnBoardingResponse>((x) => x.StartOnBoarding, request);
        }

        public Task<EndOnBoardingResponse> EndOnBoarding(EndOnBoardingRequest request)
        {
            return PostAsync<EndOnBoardingRequest, EndOnBoardingResponse>((x) => x.EndOnBoarding, request);
        }

        public Task<GetOnboardingConfigResponse> GetOnboardingConfig(GetOnboardingConfigRequest request)
        {
            return PostAsync<GetOnboardingConfigRequest, GetOnboardingConfigResponse>((x) => x.GetOnboardingConfig, request);
        }

        public Task<CreateItsMeSessionResponse> CreateItsMeSession(CreateItsMeSessionRequest request)
        {
            return PostAsync<CreateItsMeSessionRequest, CreateItsMeSessionResponse>((x) => x.CreateItsMeSession, request);
        }

        public Task<GetItsMeUserInfoResponse> GetItsMeUserInfo(GetItsMeUserInfoRequest request)
        {
            return PostAsync<GetItsMeUserInfoRequest, GetItsMeUserInfoResponse>((x) => x.GetItsMeUserInfo, request);
        }

        public Task<CreateProspectResponse> CreateProspect(CreateProspectRequest request)
        {
            return PostAsync<CreateProspectRequest, CreateProspectResponse>((x) => x.CreateProspect, request);
        }

        public Task<GetProspectStatusResponse> GetProspectStatus(GetProspectStatusRequest request)
        {
            return PostAsync<GetProspectStatusRequest, GetProspectStatusResponse>((x) => x.GetProspectStatus, request);
        }

        public Task<GetKycConfigResponse> GetKycConfig(GetKycConfigRequest request)
        {
            return PostAsync<GetKycConfigRequest, GetKycConfigResponse>((x) => x.GetKycConfig, request);
        }

        public Task<SetKycConfigResponse> SetKycConfig(SetKycConfigRequest request)
        {
            return PostAsync<SetKycConfigRequest, SetKycConfigResponse>((x) => x.SetKycConfig, request);
        }

        public Task<GetKycConfigStatusResponse> GetKycConfigStatus(GetKycConfigStatusRequest request)
        {
            // PostAsync is not awaited here, so an exception it throws synchronously leaves this
            // method directly instead of faulting the returned task.
            return PostAsync<GetKycConfigStatusRequest, GetKycConfigStatusResponse>((x) => x.GetKycConfigStatus, request);
        }
    }
}
