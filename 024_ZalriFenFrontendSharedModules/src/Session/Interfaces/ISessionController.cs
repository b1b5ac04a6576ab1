/*
 * Declares the session operations of a controller built on IController: a support check, session
 * start, communication setup, keep-alive and alive checks. It also declares lookups for the
 * authentication modus, installation file info and linked app info. Each call is asynchronous and
 * pairs one request type with one response type, and the interface enforces no call order.
 */
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace ZalriFen.Frontend.Shared.Modules.Session.Interfaces
{
    public interface ISessionController : IController
    {
        System.Threading.Tasks.Task<CheckSupportedResponse> CheckSupported(CheckSupportedRequest request);

        System.Threading.Tasks.Task<StartSessionResponse> StartSession(StartSessionRequest request);

        System.Threading.Tasks.Task<EstablishCommunicationResponse> EstablishCommunication(EstablishCommunicationRequest request);

        /// <summary>
        /// KeepSessionAlive and CheckSessionAlive use separate request and response types, so one
        /// cannot stand in for the other.
        /// </summary>
        System.Threading.Tasks.Task<KeepSessionAliveResponse> KeepSessionAlive(KeepSessionAliveRequest request);

        System.Threading.Tasks.Task<CheckSessionAliveResponse> CheckSessionAlive(CheckSessionAliveRequest request);

        System.Threading.Tasks.Task<GetAuthenticationModusResponse> GetAuthenticationModus(GetAuthenticationModusRequest request);

        System.Threading.Tasks.Task<GetInfoInstallationFileResponse> GetInfoInstallationFile(GetInfoInstallationFileRequest request);

        System.Threading.Tasks.Task<GetLinkedAppInfoResponse> GetLinkedAppInfo(GetLinkedAppInfoRequest request);
    }

}
