/*
 * Adds no members to ScaSignGetConfigRequestBase; only its type differs.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class ShowBalanceSignGetConfigRequest : ScaSignGetConfigRequestBase
    {
    }
}
