/*
 * Lookup reply: the found payment's hashed id, a flag with its whitelist payment URL, a message
 * model and a RetrieveMobilePaymentResult code.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class RetrieveMobilePaymentResponse : ResponseBase<RetrieveMobilePaymentResult>
    {
        public string PaymentHashedId { get; set; }

        public bool IsWhitelistPaymentUrl { get; set; }
        public string WhitelistPaymentUrl { get; set; }
        public MessageModel Message { get; set; }
    }
}
