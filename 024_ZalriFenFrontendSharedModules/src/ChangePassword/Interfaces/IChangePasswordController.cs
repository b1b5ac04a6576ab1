/*
 * Declares three asynchronous password change calls, Start, Finish and Confirm, each taking its
 * own request and returning a Task of its matching response.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;

namespace ZalriFen.Frontend.Shared.Modules.ChangePassword.Interfaces
{
    public interface IChangePasswordController : IController
    {
        Task<ChangePasswordStartResponse> ChangePasswordStart(ChangePasswordStartRequest request);
        Task<ChangePasswordFinishResponse> ChangePasswordFinish(ChangePasswordFinishRequest request);
        Task<ChangePasswordConfirmResponse> ChangePasswordConfirm(ChangePasswordConfirmRequest request);
    }
}
