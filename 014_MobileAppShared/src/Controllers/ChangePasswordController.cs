/*
 * Client-side implementation of the change-password interface: each of its three methods passes
 * its request to the inherited PostAsync helper, names the target operation with a lambda over
 * that same interface, and returns the helper's task without awaiting it.
 */
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Interfaces;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Requests;
using ZalriFen.Frontend.Shared.Modules.ChangePassword.Responses;

namespace MobileApp.Shared.Controllers
{
    internal class ChangePasswordController : ClientControllerBase<IChangePasswordController>, IChangePasswordController
    {

        /// <summary>
        /// The client goes only to the base constructor, and this class keeps no fields of its own.
        /// </summary>
        public ChangePasswordController(IWebApiClient webApiClient)
            : base(webApiClient)
        {
        }

        /// <summary>
        /// The lambda returns the interface method as a delegate and does not call it here.
        /// </summary>
        public Task<ChangePasswordConfirmResponse> ChangePasswordConfirm(ChangePasswordConfirmRequest request)
            => PostAsync<ChangePasswordConfirmRequest, ChangePasswordConfirmResponse>(x => x.ChangePasswordConfirm, request);


        public Task<ChangePasswordFinishResponse> ChangePasswordFinish(ChangePasswordFinishRequest request)
            => PostAsync<ChangePasswordFinishRequest, ChangePasswordFinishResponse>(x => x.ChangePasswordFinish, request);


        public Task<ChangePasswordStartResponse> ChangePasswordStart(ChangePasswordStartRequest request)
             => PostAsync<ChangePasswordStartRequest, ChangePasswordStartResponse>(x => x.ChangePasswordStart, request);

    }
}
