/*
 * This is the start step of signing a daily limit change, and it carries the requested daily limit
 * again.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.About
{
    public class ModifyDailyLimitSignStartRequest : ScaSignStartRequestBase
    {
        public decimal RequestedDailyLimit { get; set; }
    }
}
