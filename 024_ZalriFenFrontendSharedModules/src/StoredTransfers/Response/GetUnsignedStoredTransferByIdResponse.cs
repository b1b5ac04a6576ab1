/*
 * Returns the single stored transfer asked for by GetUnsignedStoredTransferByIdRequest, with a
 * message and a GeneralResultCode.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class GetUnsignedStoredTransferByIdResponse : ResponseBase<GeneralResultCode>
    {
        public StoredTransferModel TransferToSign { get; set; }

        public MessageModel Message { get; set; }
    }
}
