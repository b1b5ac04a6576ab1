/*
 * GetData parameters for the sign step, adding nothing beyond the payment info.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment
{
    public class SignGetDataMobilePaymentResponseParameters : GetDataMobilePaymentParametersBase
    {
    }
}
