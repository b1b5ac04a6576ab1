/*
 * Response to executing signed transfers, with a GeneralResultCode and a message.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.StoredTransfers.Response
{
    public class ExecuteSignedTransferResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
    }
}
