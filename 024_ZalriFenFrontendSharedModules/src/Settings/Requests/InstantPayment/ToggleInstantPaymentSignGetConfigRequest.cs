/*
 * This is the get-config step of signing the instant payment toggle, and IsActivated gives the
 * requested state.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ToggleInstantPaymentSignGetConfigRequest : ScaSignGetConfigRequestBase
    {
        public bool IsActivated { get; set; }
    }
}
