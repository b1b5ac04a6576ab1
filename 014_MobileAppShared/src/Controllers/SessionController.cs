/*
 * Implements the session interface on the client by forwarding every call to the inherited
 * PostAsync with the caller's request and a lambda selecting the matching interface member. No
 * method adds logic or state, so failure and null handling rest on the base class and the web API
 * client.
 */
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;

using ZalriFen.Frontend.Shared.Modules.Session.Interfaces;
using ZalriFen.Frontend.Shared.Modules.Session.Requests;
using ZalriFen.Frontend.Shared.Modules.Session.Responses;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The base is typed on the interface this class implements, so each lambda can name the member it
/// forwards.
/// </summary>
internal class SessionController : ClientControllerBase<ISessionController>, ISessionController, IController
{
  /// <summary>
  /// The client goes straight to the base, and this class keeps no fields.
  /// </summary>
  public SessionController(IWebApiClient webApiClient) : base(webApiClient)
  {
  }

  /// <summary>
  /// Each method repeats this pattern, so a new interface member needs a line whose lambda names it
  /// and whose type arguments match its request and response types.
  /// </summary>
  public Task<CheckSupportedResponse> CheckSupported(CheckSupportedRequest request) => PostAsync<CheckSupportedRequest, CheckSupportedResponse>(x => x.CheckSupported, request);
  public Task<StartSessionResponse> StartSession(StartSessionRequest request) => PostAsync<StartSessionRequest, StartSessionResponse>(x => x.StartSession, request);
  public Task<EstablishCommunicationResponse> EstablishCommunication(EstablishCommunicationRequest request) => PostAsync<EstablishCommunicationRequest, EstablishCommunicationResponse>(x => x.EstablishCommunication, request);
  public Task<KeepSessionAliveResponse> KeepSessionAlive(KeepSessionAliveRequest request) => PostAsync<KeepSessionAliveRequest, KeepSessionAliveResponse>(x => x.KeepSessionAlive, request);
  public Task<CheckSessionAliveResponse> CheckSessionAlive(CheckSessionAliveRequest request) => PostAsync<CheckSessionAliveRequest, CheckSessionAliveResponse>(x => x.CheckSessionAlive, request);
  public Task<GetAuthenticationModusResponse> GetAuthenticationModus(GetAuthenticationModusRequest request) => PostAsync<GetAuthenticationModusRequest, GetAuthenticationModusResponse>(x => x.GetAuthenticationModus, request);
  public Task<GetInfoInstallationFileResponse> GetInfoInstallationFile(GetInfoInstallationFileRequest request) => PostAsync<GetInfoInstallationFileRequest, GetInfoInstallationFileResponse>(x => x.GetInfoInstallationFile, request);
  public Task<GetLinkedAppInfoResponse> GetLinkedAppInfo(GetLinkedAppInfoRequest request) => PostAsync<GetLinkedAppInfoRequest, GetLinkedAppInfoResponse>(x => x.GetLinkedAppInfo, request);
}
