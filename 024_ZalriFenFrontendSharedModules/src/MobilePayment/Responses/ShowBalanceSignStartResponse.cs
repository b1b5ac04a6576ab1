/*
 * Shared SCA sign-start response reused unchanged for the show-balance flow.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class ShowBalanceSignStartResponse : ScaSignStartResponseBase
    {
    }
}
