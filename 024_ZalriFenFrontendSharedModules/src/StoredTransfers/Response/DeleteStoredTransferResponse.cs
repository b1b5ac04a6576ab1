/*
 * Response to deleting stored transfers, with a GeneralResultCode and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class DeleteStoredTransferResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
