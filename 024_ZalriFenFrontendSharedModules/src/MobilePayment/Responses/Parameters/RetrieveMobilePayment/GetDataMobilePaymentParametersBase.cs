/*
 * Abstract base for per-step GetData parameters; every subtype shares the payment info model, and
 * some add fields.
 */
using QuaroNo.Models;
using ZalriFen.Frontend.Shared.Modules.MobilePayment.Models;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses.Parameters.RetrieveMobilePayment
{
    public abstract class GetDataMobilePaymentParametersBase : ModelBase
    {
        public MobilePaymentInfoModel Payment { get; set; }
    }
}
