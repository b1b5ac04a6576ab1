/*
 * Client-side logout call: the single interface method forwards its request through the base
 * class's PostAsync, with a lambda selecting the Logout member, and returns that task unchanged.
 */
using System.Threading.Tasks;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.Logout.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Logout.Requests;
using ZalriFen.Frontend.Shared.Modules.Logout.Responses;
#pragma warning disable

namespace MobileApp.Shared.Controllers
{
    internal class LogoutController : ClientControllerBase<ILogoutController>, ILogoutController
    {
		#region - - Constructor - -

		public LogoutController(IWebApiClient webApiClient) : base(webApiClient) { }

		#endregion

		#region - - Implemenation of ILogout - -

		/// <summary>
		/// The request is posted as given; nothing is checked or changed before it is sent.
		/// </summary>
		public Task<LogoutResponse> Logout(LogoutRequest request) =>
            PostAsync<LogoutRequest, LogoutResponse>(x => x.Logout, request);
		#endregion
	}
}
