/*
 * This is the start step of signing the toggle, and it sends IsActivated again as the requested
 * state.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.InstantPayment
{
    public class ToggleInstantPaymentSignStartRequest : ScaSignStartRequestBase
    {
        public bool IsActivated { get; set; }
    }
}
