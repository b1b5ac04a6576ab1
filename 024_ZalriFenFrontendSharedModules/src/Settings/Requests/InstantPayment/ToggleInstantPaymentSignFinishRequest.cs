/*
 * This is the finish step of signing the instant payment toggle; its fields come from the base.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ToggleInstantPaymentSignFinishRequest : ScaSignFinishRequestBase
    {        
    }
}
