/*
 * One debit card limit option: an IsSelected flag, a DebitCardLimit Id, a name, three decimal
 * limit amounts and two strings for a challenge and a warning.
 * ModifyDebitCardLimitsSignStartRequest sends a DebitCardLimit back as LimitsId.
 */
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class DebitCardAvailableLimitInfoModel
    {
        #region Properties
        public bool IsSelected { get; set; }
        public DebitCardLimit Id { get; set; }
        public string Name { get; set; }
        public decimal WeeklyLimitPos { get; set; }
        public decimal WithdrawWeeklyLimit { get; set; }
        public decimal WithdrawDailyLimit { get; set; }
        public string Challenge { get; set; }
        public string LimitsWarning { get; set; }
        #endregion
    }
}
