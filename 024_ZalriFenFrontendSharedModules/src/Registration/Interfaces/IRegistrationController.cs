/*
 * Declares the registration operations that a controller offers beyond IController, each an
 * asynchronous call from one request type to its own response type. Four methods cover starting a
 * registration, posting codes, posting a password and confirming. Two more cover the ItsMe session
 * and the ItsMe info lookup. The interface fixes no order among them.
 */
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Registration.Requests;
using ZalriFen.Frontend.Shared.Modules.Registration.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Registration.Interfaces
{
    public interface IRegistrationController : IController
    {
        System.Threading.Tasks.Task<StartRegistrationResponse> StartRegistration(StartRegistrationRequest request);

        System.Threading.Tasks.Task<PostRegistrationCodesResponse> PostRegistrationCodes(PostRegistrationCodesRequest request);

        System.Threading.Tasks.Task<PostPasswordResponse> PostPassword(PostPasswordRequest request);

        System.Threading.Tasks.Task<ConfirmRegistrationResponse> ConfirmRegistration(ConfirmRegistrationRequest request);

        System.Threading.Tasks.Task<CreateItsMeSessionRegistrationResponse> CreateItsMeSessionRegistration(CreateItsMeSessionRegistrationRequest request);

        System.Threading.Tasks.Task<GetItsmeRegistrationInfoResponse> GetItsmeRegistrationInfo(GetItsmeRegistrationInfoRequest request);
    }
}
