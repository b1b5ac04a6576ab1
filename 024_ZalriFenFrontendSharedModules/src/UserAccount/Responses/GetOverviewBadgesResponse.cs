/*
 * Response with overview badge counts for items to sign and unread personal messages, plus a
 * credit card statement flag, each paired with its own success flag.
 */
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.UserAccount.Responses
{
    public class GetOverviewBadgesResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Each count defaults to 0, so read it with its success flag to tell an empty list from a
        /// failed lookup.
        /// </summary>
        public int CountTransfersToSign { get; set; }
        public int CountDocumentsToSign { get; set; }
        public int CountPaymentFilesToSign { get; set; }
        public int CountUnreadPersonalMessages { get; set; }
        public bool IsCreditCardStatementAvailable { get; set; }
        public bool IsCountTransfersToSignSuccess { get; set; }
        public bool IsCountDocumentsToSignSuccess { get; set; }
        public bool IsCountPaymentFilesToSignSuccess { get; set; }
        public bool IsCountUnreadPersonalMessagesSuccess { get; set; }
        public bool IsCreditCardStatementAvailableSucces { get; set; }

        public MessageModel Message { get; set; }
    }
}
