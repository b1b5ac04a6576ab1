/*
 * Carries QR data and deep-link data strings, the inputs for looking up a payment.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class RetrieveMobilePaymentRequest : RequestBase
    {
        public string QrData { get; set; }
        public string DeepLinkData { get; set; }
    }
}
