/*
 * Exposes the stored-transfer operations of IStoredTransfersController as client calls, with no
 * logic or state of its own. Each method hands the inherited PostAsync a lambda that selects the
 * interface member of the same name, together with the caller's request. It then returns the typed
 * response task unchanged.
 */
using QuaroNo;
using DrameLix.Communication;
using DrameLix.Controller;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Interfaces;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;

namespace MobileApp.Shared.Controllers;

/// <summary>
/// The generic argument is the same interface the class implements, so every selector lambda below
/// is written against this class's own operation set.
/// </summary>
internal class StoredTransfersController : ClientControllerBase<IStoredTransfersController>, IStoredTransfersController, IController
{
    /// <summary>
    /// The web API client only goes to the base class; this class keeps no reference of its own.
    /// </summary>
    public StoredTransfersController(IWebApiClient webApiClient) : base(webApiClient) { }

    public Task<GetStoredTransfersResponse> GetStoredTransfers(GetStoredTransfersRequest request) => PostAsync<GetStoredTransfersRequest, GetStoredTransfersResponse>(x => x.GetStoredTransfers, request);

    public Task<GetUnsignedStoredTransferByIdResponse> GetUnsignedStoredTransferById(GetUnsignedStoredTransferByIdRequest request) => PostAsync<GetUnsignedStoredTransferByIdRequest, GetUnsignedStoredTransferByIdResponse>(x => x.GetUnsignedStoredTransferById, request);

    public Task<DeleteStoredTransferResponse> DeleteStoredTransfer(DeleteStoredTransferRequest request) => PostAsync<DeleteStoredTransferRequest, DeleteStoredTransferResponse>(x => x.DeleteStoredTransfer, request);

    /// <summary>
    /// The Obsolete attribute makes each call site produce a build warning naming the SCA variant
    /// below, which has its own request and response types.
    /// </summary>
    [Obsolete("Please use StoredTransferScaSignStart")]
    public Task<StoredTransferSignStartResponse> StoredTransferSignStart(StoredTransferSignStartRequest request) => PostAsync<StoredTransferSignStartRequest, StoredTransferSignStartResponse>(x => x.StoredTransferSignStart, request);

    public Task<StoredTransferScaSignStartResponse> StoredTransferScaSignStart(StoredTransferScaSignStartRequest request) => PostAsync<StoredTransferScaSignStartRequest, StoredTransferScaSignStartResponse>(x => x.StoredTransferScaSignStart, request);

    /// <summary>
    /// Same as the start call above: it still works, but callers are warned toward the SCA finish
    /// method.
    /// </summary>
    [Obsolete("Please use StoredTransferScaSignFinish")]
    public Task<StoredTransferSignFinishResponse> StoredTransferSignFinish(StoredTransferSignFinishRequest request) => PostAsync<StoredTransferSignFinishRequest, StoredTransferSignFinishResponse>(x => x.StoredTransferSignFinish, request);

    public Task<StoredTransferScaSignFinishResponse> StoredTransferScaSignFinish(StoredTransferScaSignFinishRequest request) => PostAsync<StoredTransferScaSignFinishRequest, StoredTransferScaSignFinishResponse>(x => x.StoredTransferScaSignFinish, request);

    public Task<ExecuteSignedTransferResponse> ExecuteSignedTransfer(ExecuteSignedTransferRequest request) => PostAsync<ExecuteSignedTransferRequest, ExecuteSignedTransferResponse>(x => x.ExecuteSignedTransfer, request);

    /// <summary>
    /// Even this configuration lookup goes through PostAsync with a request object, like the other
    /// operations.
    /// </summary>
    public Task<StoredTransferScaSignGetConfigResponse> StoredTransferScaSignGetConfig(StoredTransferScaSignGetConfigRequest request) => PostAsync<StoredTransferScaSignGetConfigRequest, StoredTransferScaSignGetConfigResponse>(x => x.StoredTransferScaSignGetConfig, request);
}
