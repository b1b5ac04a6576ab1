/*
 * Same members as CheckTransferInternationalResponse plus IsInstantPaymentPossible: a transfer
 * hashed id, a beneficiary signing flag and two messages.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Transfers.Response
{
    public class CheckTransferSepaResponse : ResponseBase<GeneralResultCode>
    {
        public string TransferHashedId { get; set; }

        public bool BeneficiaryNeedsSigning { get; set; }
        public bool IsInstantPaymentPossible { get; set; } // Ignore for non instant payment transfers
        public MessageModel BeneficiarySigningMessage { get; set; }

        public MessageModel Message { get; set; }
    }
}
