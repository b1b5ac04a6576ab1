/*
 * Returns daily limits for mobile, mobile to unsigned beneficiaries, online, and a temporary
 * online limit. Each has a remaining amount and a visibility flag, and a parallel set exists for a
 * legal representative. The computed General* properties merge the user's mobile limit and the
 * representative's mobile limit into one value.
 */
using System;
using QuaroNo.Response;

namespace ZalriFen.Frontend.Shared.Modules.Settings.Responses.About
{
    public class GetDailyLimitsResponse : ResponseBase<GeneralResultCode>
    {
        public decimal DailyLimitMobile { get; set; }
        public decimal DailyLimitMobileRemaining { get; set; }
        public bool IsDailyLimitMobileVisible { get; set; }
        public decimal DailyLimitMobileToUnsignedBeneficiaries { get; set; }
        public decimal DailyLimitMobileToUnsignedBeneficiariesRemaining { get; set; }
        public bool IsDailyLimitMobileToUnsignedBeneficiariesVisible { get; set; }
        public decimal DailyLimitOnline { get; set; }
        public decimal DailyLimitOnlineRemaining { get; set; }
        public bool IsDailyLimitOnlineVisible { get; set; }
        public decimal TemporaryDailyLimitOnline { get; set; }
        public decimal TemporaryDailyLimitOnlineRemaining { get; set; }
        public DateTime TemporaryDailyLimitOnlineEndDate { get; set; }
        public bool IsTemporaryDailyLimitOnlineVisible { get; set; }

        public string LegalRepresentativeUserAccountName { get; set; }
        public decimal DailyLimitLegalRepresentativeMobile { get; set; }
        public decimal DailyLimitLegalRepresentativeMobileRemaining { get; set; }
        public bool IsDailyLimitLegalRepresentativeMobileVisible { get; set; }
        public decimal DailyLimitLegalRepresentativeMobileToUnsignedBeneficiaries { get; set; }
        public decimal DailyLimitLegalRepresentativeMobileToUnsignedBeneficiariesRemaining { get; set; }
        public bool IsDailyLimitLegalRepresentativeMobileToUnsignedBeneficiariesVisible { get; set; }
        public decimal DailyLimitLegalRepresentativeOnline { get; set; }
        public decimal DailyLimitLegalRepresentativeOnlineRemaining { get; set; }
        public bool IsDailyLimitLegalRepresentativeOnlineVisible { get; set; }

        public MessageModel Message { get; set; }

        /// <summary>
        /// Uses the user's own mobile limit when it is visible, otherwise the representative's when
        /// that one is visible, and otherwise zero. For example, own limit hidden and
        /// representative limit visible at 500 gives 500.
        /// </summary>
        public decimal GeneralDailyLimitMobile => IsDailyLimitMobileVisible ? DailyLimitMobile : IsDailyLimitLegalRepresentativeMobileVisible ? DailyLimitLegalRepresentativeMobile : decimal.Zero;
        /// <summary>
        /// Applies the same precedence as GeneralDailyLimitMobile, so the remaining amount always
        /// comes from the same source as the limit.
        /// </summary>
        public decimal GeneralDailyLimitMobileRemaining => IsDailyLimitMobileVisible ? DailyLimitMobileRemaining : IsDailyLimitLegalRepresentativeMobileVisible ? DailyLimitLegalRepresentativeMobileRemaining : decimal.Zero;
        /// <summary>
        /// Is true exactly when the two properties above take a real value instead of falling back
        /// to zero.
        /// </summary>
        public bool GeneralIsDailyLimitMobileVisible => IsDailyLimitMobileVisible || IsDailyLimitLegalRepresentativeMobileVisible;

        /// <summary>
        /// Formats the end date as day, month and year; the slash is replaced by the current
        /// culture's date separator, and an unset date gives the MinValue text.
        /// </summary>
        public string TemporaryDailyLimitOnlineEndDateString => TemporaryDailyLimitOnlineEndDate.ToString("dd/MM/yyyy");
    }
}
