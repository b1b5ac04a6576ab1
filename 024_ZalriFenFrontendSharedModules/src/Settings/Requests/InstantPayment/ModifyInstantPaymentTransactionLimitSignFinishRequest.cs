/*
 * This is the finish step of signing an instant payment transaction limit change; its fields come
 * from the base.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ModifyInstantPaymentTransactionLimitSignFinishRequest : ScaSignFinishRequestBase
    {
    }
}
