/*
 * Implements the registration client interface by handing each call's request object to the
 * inherited PostAsync helper, along with a selector that names the matching
 * IRegistrationController member. The class keeps no state of its own: the IWebApiClient given to
 * the constructor goes to the base class. Each method returns the helper's task directly without
 * awaiting it, so the calls are independent and need no particular order.
 */
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Registration.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Registration.Requests;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;

namespace MobileApp.Shared.Controllers
{
    /// <summary>
    /// The base class is typed on the same interface this class implements, which lets the
    /// selectors below refer to its members.
    /// </summary>
    internal class RegistrationController : ClientControllerBase<IRegistrationController>, IRegistrationController
    {
        public RegistrationController(IWebApiClient webApiClient) : base(webApiClient)
        {
        }

        public Task<ConfirmRegistrationResponse> ConfirmRegistration(ConfirmRegistrationRequest request)
        {
            // The type arguments fix the request and response types, and the selector picks the
            // operation; every method below follows this same pattern.
            return PostAsync<ConfirmRegistrationRequest, ConfirmRegistrationResponse>(x => x.ConfirmRegistration, request);
        }

        public Task<CreateItsMeSessionRegistrationResponse> CreateItsMeSessionRegistration(CreateItsMeSessionRegistrationRequest request)
        {
            return PostAsync<CreateItsMeSessionRegistrationRequest, CreateItsMeSessionRegistrationResponse>(x => x.CreateItsMeSessionRegistration, request);
        }

        public Task<GetItsmeRegistrationInfoResponse> GetItsmeRegistrationInfo(GetItsmeRegistrationInfoRequest request)
        {
            return PostAsync<GetItsmeRegistrationInfoRequest, GetItsmeRegistrationInfoResponse>(x => x.GetItsmeRegistrationInfo, request);
        }

        public Task<PostRegistrationCodesResponse> PostRegistrationCodes(PostRegistrationCodesRequest request)
        {
            return PostAsync<PostRegistrationCodesRequest, PostRegistrationCodesResponse>(x => x.PostRegistrationCodes, request);
        }

        public Task<PostPasswordResponse> PostPassword(PostPasswordRequest request)
        {
            return PostAsync<PostPasswordRequest, PostPasswordResponse>(x => x.PostPassword, request);
        }

        /// <summary>
        /// The parameter has a different name from the other methods, but the request is still
        /// forwarded unchanged.
        /// </summary>
        public Task<StartRegistrationResponse> StartRegistration(StartRegistrationRequest registrationRequest)
        {
            return PostAsync<StartRegistrationRequest, StartRegistrationResponse>(x => x.StartRegistration, registrationRequest);
        }
    }
}
