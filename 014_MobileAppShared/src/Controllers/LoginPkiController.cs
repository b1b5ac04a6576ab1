/*
 * Implements the PKI login interface on the client by forwarding each call to the base class's
 * PostAsync, giving the request and response types as type arguments and a lambda that picks the
 * matching interface member. No method adds logic of its own; each returns the task from PostAsync
 * unchanged, so callers await the server's answer there. The web API client passed to the
 * constructor goes to the base class.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Interfaces;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;
#pragma warning disable

namespace MobileApp.Shared.Controllers
{
    internal class LoginPkiController : ClientControllerBase<ILoginPkiController>, ILoginPkiController
    {
		#region - - Constructor - -

		/// <summary>
		/// The client is not stored in this class; it goes to the base class, and every call below
		/// is sent through it.
		/// </summary>
		public LoginPkiController(IWebApiClient webApiClient) : base(webApiClient) { }

		#endregion


		#region - - Implemenation of ILoginPki - -

		public Task<LoginConfigResponse> GetLoginConfig(LoginConfigRequest request) =>
            PostAsync<LoginConfigRequest, LoginConfigResponse>(x => x.GetLoginConfig, request);
		public Task<ProcessInstallationFileResponse> ProcessInstallationFile(ProcessInstallationFileRequest request) =>
            PostAsync<ProcessInstallationFileRequest, ProcessInstallationFileResponse>(x => x.ProcessInstallationFile, request);
		public Task<AttemptLoginPkiResponse> AttemptLoginPki(AttemptLoginPkiRequest request) =>
            PostAsync<AttemptLoginPkiRequest, AttemptLoginPkiResponse>(x => x.AttemptLoginPki, request);
		public Task<SelectAbonnementResponse> SelectAbonnement(SelectAbonnementRequest request) =>
            PostAsync<SelectAbonnementRequest, SelectAbonnementResponse>(x => x.SelectAbonnement, request);
		public Task<AfterLoginResponse> AfterLogin(AfterLoginRequest request) =>
            PostAsync<AfterLoginRequest, AfterLoginResponse>(x => x.AfterLogin, request);
		/// <summary>
		/// Takes and returns the same types as AfterLogin. Only the selected member,
		/// AfterLoginXS2A, differs, so within this class the two calls are told apart by that
		/// selector alone.
		/// </summary>
		public Task<AfterLoginResponse> AfterLoginXS2A(AfterLoginRequest request) =>
            PostAsync<AfterLoginRequest, AfterLoginResponse>(x => x.AfterLoginXS2A, request);
		public Task<RemoveMobileInstallationFromLoginResponse> RemoveMobileInstallationFromLogin(RemoveMobileInstallationFromLoginRequest request) =>
			PostAsync<RemoveMobileInstallationFromLoginRequest, RemoveMobileInstallationFromLoginResponse>(x => x.RemoveMobileInstallationFromLogin, request);
		#endregion
	}
}
