/*
 * Five feature switches as plain bools, so any flag left unset reads false.
 */
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.LoginPKI.Models
{
    public class FeatureFlagsModel : ModelBase
    {
        public bool IsPaymentFilesEnabled { get; set; }
        public bool IsBankSwitchEnabled { get; set; }
        public bool IsScaItsmeEnabled { get; set; }
        public bool IsVopEnabled { get; set; }
        public bool IsFavoritePaymentCardSelectionEnabled { get; set; }
    }
}
