/*
 * Declares the asynchronous PKI login contract, extending IController, with one request and one
 * Task-wrapped response for each member.
 */
using System.Threading.Tasks;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Requests;
using ZalriFen.Frontend.Shared.Modules.LoginPKI.Responses;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Interfaces
{
    public interface ILoginPkiController : IController
    {
        Task<LoginConfigResponse>              GetLoginConfig(LoginConfigRequest request);
        Task<ProcessInstallationFileResponse>  ProcessInstallationFile(ProcessInstallationFileRequest request);
        Task<AttemptLoginPkiResponse>          AttemptLoginPki(AttemptLoginPkiRequest request);
        Task<SelectAbonnementResponse>         SelectAbonnement(SelectAbonnementRequest request);
        Task<AfterLoginResponse>               AfterLogin(AfterLoginRequest request);
        /// <summary>
        /// AfterLoginXS2A reuses the same AfterLoginRequest and AfterLoginResponse types as
        /// AfterLogin, so both members share one shape of input and output.
        /// </summary>
        Task<AfterLoginResponse>               AfterLoginXS2A(AfterLoginRequest request);
        Task<RemoveMobileInstallationFromLoginResponse> RemoveMobileInstallationFromLogin(RemoveMobileInstallationFromLoginRequest request);
    }
}
