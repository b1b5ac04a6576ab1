/*
 * Declares the stored transfer operations of a controller built on IController: listing, reading
 * an unsigned transfer by id, deleting, signing and executing a signed transfer. Signing exists as
 * an older start and finish pair and as an Sca pair with its own GetConfig call. System is
 * imported for the Obsolete attribute.
 */
using System;
using QuaroNo;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Request;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Interfaces
{
    public interface IStoredTransfersController : IController
    {
        System.Threading.Tasks.Task<GetStoredTransfersResponse> GetStoredTransfers(GetStoredTransfersRequest request);

        System.Threading.Tasks.Task<GetUnsignedStoredTransferByIdResponse> GetUnsignedStoredTransferById(GetUnsignedStoredTransferByIdRequest request);

        System.Threading.Tasks.Task<DeleteStoredTransferResponse> DeleteStoredTransfer(DeleteStoredTransferRequest request);
        /// <summary>
        /// The Obsolete message makes each call to this older start method raise a compiler warning
        /// naming StoredTransferScaSignStart, but the member must still be implemented.
        /// </summary>
        [Obsolete("Please use StoredTransferScaSignStart")]
        System.Threading.Tasks.Task<StoredTransferSignStartResponse> StoredTransferSignStart(StoredTransferSignStartRequest request);

        System.Threading.Tasks.Task<StoredTransferScaSignStartResponse> StoredTransferScaSignStart(StoredTransferScaSignStartRequest request);

        [Obsolete("Please use StoredTransferScaSignFinish")]
        System.Threading.Tasks.Task<StoredTransferSignFinishResponse> StoredTransferSignFinish(StoredTransferSignFinishRequest request);

        System.Threading.Tasks.Task<StoredTransferScaSignFinishResponse> StoredTransferScaSignFinish(StoredTransferScaSignFinishRequest request);
        System.Threading.Tasks.Task<ExecuteSignedTransferResponse> ExecuteSignedTransfer(ExecuteSignedTransferRequest request);
        /// <summary>
        /// ExecuteSignedTransfer and StoredTransferScaSignGetConfig have their own request and
        /// response types, and the interface fixes no order relative to the signing calls.
        /// </summary>
        System.Threading.Tasks.Task<StoredTransferScaSignGetConfigResponse> StoredTransferScaSignGetConfig(StoredTransferScaSignGetConfigRequest request);
    }

}
