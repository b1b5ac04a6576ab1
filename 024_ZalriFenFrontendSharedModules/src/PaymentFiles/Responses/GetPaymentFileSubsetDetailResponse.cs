/*
 * Response that pairs a GeneralResultCode result with a message and the detail model of one
 * payment file subset.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class GetPaymentFileSubsetDetailResponse : ResponseBase<GeneralResultCode>
    {
        public MessageModel Message { get; set; }
        public PaymentFileSubsetDetailModel PaymentFileSubsetDetail { get; set; }
    }
}
