/*
 * Finish-step response for signing an instant payment toggle; adds nothing to
 * ScaSignFinishResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class ToggleInstantPaymentSignFinishResponse : ScaSignFinishResponseBase
    {
    }
}
