/*
 * One polling reply: a result code, parameters for the current step, and whether and how soon to
 * poll again.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums.Results;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class GetDataMobilePaymentResponse : ResponseBase<GetDataMobilePaymentResult>
    {
        /// <summary>
        /// Typed as the abstract base, so the concrete subclass decides which extra fields, such as
        /// a QR code, arrive.
        /// </summary>
        public GetDataMobilePaymentParametersBase ResponseParameters { get; set; }
        public bool ContinuePolling { get; set; }
        public int PollingIntervalInMs { get; set; }
        public MessageModel Message { get; set; }
    }
}
