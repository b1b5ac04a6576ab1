/*
 * Response that pairs a GeneralResultCode result with the detail model of one payment file and a
 * message model.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Responses
{
    public class GetPaymentFileDetailResponse : ResponseBase<GeneralResultCode>
    {
        public PaymentFileDetailModel PaymentFileDetail { get; set; }
        public MessageModel Message { get; set; }
    }
}
