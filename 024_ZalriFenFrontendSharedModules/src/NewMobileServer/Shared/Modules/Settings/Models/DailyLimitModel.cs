/*
 * Plain data holder with two decimal amounts for a limit and a visibility flag.
 */
using QuaroNo.Models;

namespace NewMobileServer.Shared.Modules.Settings.Models
{
    public class DailyLimitModel : ModelBase
    {
        public decimal Limit { get; set; }
        public decimal LimitRemaining { get; set; }
        public bool IsLimitVisible { get; set; }
    }
}
