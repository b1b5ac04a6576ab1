/*
 * GetData parameters for cancelling, adding nothing beyond the inherited payment info.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment
{
    public class CancelGetDataMobilePaymentResponseParameters : GetDataMobilePaymentParametersBase
    {
    }
}
