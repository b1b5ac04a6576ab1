/*
 * Response for storing a SEPA transfer, returning a message and the stored transfer's hashed id.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Response
{
    public class StoreTransferSepaResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }

        public string StoredTransferHashedId { get; set; }
    }
}
