/*
 * Declares a single asynchronous Logout member that takes a LogoutRequest and returns a Task of
 * LogoutResponse.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Logout.Requests;
using ZalriFen.Frontend.Shared.Modules.Logout.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Logout.Interfaces
{
    public interface ILogoutController : IController
    {
        Task<LogoutResponse> Logout(LogoutRequest request);
    }
}
