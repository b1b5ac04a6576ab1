/*
 * Holds the settings returned for a user: feedback, invoice, tip, syncing and auto host options,
 * cash discount and tax flags, tip presets, order printing and retail options. Only CountryCode
 * guards against null; the other strings, nullable decimals and nullable flags can read back null.
 */
using System;

namespace MobileApp.Model
{
    public class ConfigurationSettingResponseData
    {
        public bool IsEnableFeedback { get; set; }
        public bool IsEnableInvoiceNumber { get; set; }
        public bool IsCollectTip { get; set; }
        public bool IsRoundedTip { get; set; }
        public bool IsSyncing { get; set; }
        public bool IsAutoHost { get; set; }
        public string AutoHostTime { get; set; }
        private string _CountryCode = string.Empty;
        public string CountryCode
        {
            get { return _CountryCode; }
            set
            {
                // An absent country code becomes an empty string, so comparisons on it need no
                // null check.
                if (value == null)
                {
                    _CountryCode = string.Empty;
                    return;
                }
                _CountryCode = value;
            }
        }
        public int AchFailedCount { get; set; }
        /// <summary>
        /// The cash discount values are nullable decimals and the related flags are nullable bools,
        /// so null (not sent) stays distinct from 0 or false.
        /// </summary>
        public decimal? DiscountOnCash { get; set; }
        public bool? IsDiscountApply { get; set; }
        public bool? IsReducedStateTax { get; set; }
        public decimal? ActualDiscount { get; set; }
        public bool? IsStockAlertEOD { get; set; }
        public string MerchantId { get; set; }
        /// <summary>
        /// Tip1 to Tip3 are whole numbers that pair with TipName1 to TipName3 and with two sets of
        /// active flags (IsTip1Active and Tip1Active, and so on). The class does not keep the two
        /// flag sets in step.
        /// </summary>
        public int Tip1 { get; set; }
        public int Tip2 { get; set; }
        public int Tip3 { get; set; }
        public bool IsAllowTip { get; set; }
        public bool IsTipSuggestion { get; set; }
        public string TipOn { get; set; }
        public string TipEntry { get; set; }
        public bool IsTipActive { get; set; }
        public bool IsTip1Active { get; set; }
        public bool IsTip2Active { get; set; }
        public bool IsTip3Active { get; set; }
        public string TipName1 { get; set; }
        public string TipName2 { get; set; }
        public string TipName3 { get; set; }
        public string LoggedInUserName { get; set; }
        public bool Tip1Active { get; set; }
        public bool Tip2Active { get; set; }
        public bool Tip3Active { get; set; }
        public int UserId { get; set; }
        public string TimeZone { get; set; }

        public bool IsRetail { get; set; }
        public bool FireOrdersUponSavingAnOrder { get; set; }
        public int OrderConfigurationID { get; set; }
        public bool PrintAllItem { get; set; }
        public bool PrintOnlyNewItem { get; set; }
        public bool PrintOrderOnPayment { get; set; }
        public bool Tiponsubtoatal { get; set; }
    }
}
