/*
 * Returns the selectable daily limits plus their minimum and maximum. Unlike the other replies
 * here, it derives from the non-generic ResponseBase.
 */
using System.Collections.Generic;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.About
{
    public class ModifyDailyLimitValidateResponse : ResponseBase
    {
        public List<decimal> AdjustableDailyLimits { get; set; }
        public decimal MaxAdjustableDailyLimit { get; set; }
        public decimal MinAdjustableDailyLimit { get; set; }
        public MessageModel Message { get; set; }
    }
}
