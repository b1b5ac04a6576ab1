/*
 * Asks to validate a daily limit change; the modified limit may be null.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Requests.About
{
    public class ModifyDailyLimitValidateRequest : RequestBase
    {
        public decimal? ModifiedDailyLimit { get; set; }
    }
}
