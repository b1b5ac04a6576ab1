/*
 * Shared SCA get-config response reused unchanged for the show-balance flow.
 */
using ZalriFen.Frontend.Shared.Communication.Response;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Responses
{
    public class ShowBalanceSignGetConfigResponse : ScaSignGetConfigResponseBase
    {
    }
}
