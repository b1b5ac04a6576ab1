/*
 * Reuses the shared SCA sign-finish request unchanged; only the type name differs.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class MobilePaymentSignFinishRequest : ScaSignFinishRequestBase
    {
    }
}
