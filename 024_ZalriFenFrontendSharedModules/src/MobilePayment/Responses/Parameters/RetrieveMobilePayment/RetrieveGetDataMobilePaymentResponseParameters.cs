/*
 * GetData parameters for the retrieve step, adding nothing beyond the payment info.
 */
namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment
{
    public class RetrieveGetDataMobilePaymentResponseParameters : GetDataMobilePaymentParametersBase
    {
    }
}
