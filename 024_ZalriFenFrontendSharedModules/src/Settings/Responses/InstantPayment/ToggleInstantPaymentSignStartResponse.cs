/*
 * This is the start reply of the instant payment toggle signing, and it adds nothing to its base.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class ToggleInstantPaymentSignStartResponse : ScaSignStartResponseBase
    {        
    }
}
