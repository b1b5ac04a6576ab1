/*
 * Declares the asynchronous onboarding contract, extending IController; each member takes one
 * request and returns a Task of its matching response. The members cover start and end, a config
 * read, an itsme session and its user info, prospect creation and prospect status, and getting,
 * setting and checking the status of the KYC config.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Requests;
using ZalriFen.Frontend.Shared.Modules.OnBoarding.Responses;

namespace ZalriFen.Frontend.Shared.Modules.OnBoarding.Interfaces
{
    public interface IOnBoardingController : IController
    {
        Task<StartOnBoardingResponse>         StartOnBoarding(StartOnBoardingRequest request);
        Task<EndOnBoardingResponse>           EndOnBoarding(EndOnBoardingRequest request);
        Task<GetOnboardingConfigResponse>     GetOnboardingConfig(GetOnboardingConfigRequest request);
        Task<CreateItsMeSessionResponse>      CreateItsMeSession(CreateItsMeSessionRequest request);
        Task<GetItsMeUserInfoResponse>        GetItsMeUserInfo(GetItsMeUserInfoRequest request);
        Task<CreateProspectResponse>          CreateProspect(CreateProspectRequest request);
        /// <summary>
        /// Prospect status and KYC config status are declared as reads separate from the create and
        /// set members.
        /// </summary>
        Task<GetProspectStatusResponse>       GetProspectStatus(GetProspectStatusRequest request);
        Task<GetKycConfigResponse>            GetKycConfig(GetKycConfigRequest request);
        Task<SetKycConfigResponse>            SetKycConfig(SetKycConfigRequest request);
        Task<GetKycConfigStatusResponse>      GetKycConfigStatus(GetKycConfigStatusRequest request);
    }
}
