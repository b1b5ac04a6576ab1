/*
 * Response with counts of transfers, documents and payment files to sign plus a message, without
 * per-count success flags.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Responses
{
    public class GetOverviewItemsToSignResponse : ResponseBase<GeneralResultCode>
    {
        public int CountTransfersToSign { get; set; }
        public int CountDocumentsToSign { get; set; }
        public int CountPaymentFilesToSign { get; set; }

        public MessageModel Message { get; set; }
    }
}
