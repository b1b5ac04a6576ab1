/*
 * GetData parameters that add raw QR code bytes to the inherited payment info.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment
{
    public class InitiateGetDataMobilePaymentResponseParameters : GetDataMobilePaymentParametersBase
    {
        public byte[] QrCode { get; set; }
    }
}
