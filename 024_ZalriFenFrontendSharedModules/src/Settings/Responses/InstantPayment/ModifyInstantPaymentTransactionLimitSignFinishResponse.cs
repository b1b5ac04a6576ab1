/*
 * Finish-step response for signing an instant payment transaction limit change; adds nothing to
 * ScaSignFinishResponseBase.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.InstantPayment
{
    public class ModifyInstantPaymentTransactionLimitSignFinishResponse : ScaSignFinishResponseBase
    {
    }
}
