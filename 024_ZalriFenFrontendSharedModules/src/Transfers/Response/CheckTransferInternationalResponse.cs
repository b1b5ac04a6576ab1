/*
 * Response returning a transfer hashed id, whether its beneficiary needs signing, and a message
 * for each.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Response
{
    public class CheckTransferInternationalResponse : ResponseBase<GeneralResultCode>
    {
        public string TransferHashedId { get; set; }

        public bool BeneficiaryNeedsSigning { get; set; }
        public MessageModel BeneficiarySigningMessage { get; set; }

        public MessageModel Message { get; set; }
    }
}
