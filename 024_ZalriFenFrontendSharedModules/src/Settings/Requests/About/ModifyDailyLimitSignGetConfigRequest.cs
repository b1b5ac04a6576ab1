/*
 * This is the get-config step of signing a daily limit change, and it carries the requested daily
 * limit as a decimal.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.About
{
    public class ModifyDailyLimitSignGetConfigRequest : ScaSignGetConfigRequestBase
    {
        public decimal RequestedDailyLimit { get; set; }
    }
}
