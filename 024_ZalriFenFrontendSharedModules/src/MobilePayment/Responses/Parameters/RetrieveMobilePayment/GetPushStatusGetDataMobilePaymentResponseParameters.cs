/*
 * GetData parameters for the push-status step: the payment status, a callback URL and a
 * scanning-enabled flag, on top of the payment info.
 */
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Enums;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment
{
    public class GetPushStatusGetDataMobilePaymentResponseParameters : GetDataMobilePaymentParametersBase
    {
        public MobilePaymentStatus Status { get; set; }
        public string CallbackUrl { get; set; }
        public bool IsScanningEnabled { get; set; }
    }
}
