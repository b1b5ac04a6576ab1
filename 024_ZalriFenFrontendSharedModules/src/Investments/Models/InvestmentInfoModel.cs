using System;
using System.Collections.Generic;
using QuaroNo.Interfaces;
using QuaroNo.Models;
using ZalriFen.Frontend.Shared.Util;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Models
{
    /// <summary>
    /// Favourite investment entry that can be shown in a list. The performance values below are
    /// nullable, so null stands for a figure that is not available rather than zero.
    /// </summary>
    public class InvestmentInfoModel : ModelBase, IListItem
    {
        public string HashedId { get; set; }

        public string InvestmentNumber { get; set; }

        public string Name { get; set; }

        public InvestmentTypeModel TypeInfo { get; set; }

        public string RiskInfo { get; set; }

        public DateTime? RiskProfileExpiryDate { get; set; }

        /// <summary>
        /// True only when an expiry date is set and differs from MauiConst.Basedate. Treating that
        /// value as unset keeps a placeholder date from being shown.
        /// </summary>
        public bool IsRiskProfileExpiryDateVisible => RiskProfileExpiryDate != null && RiskProfileExpiryDate != MauiConst.Basedate;

        public decimal Balance { get; set; }

        public string Currency { get; set; }

        public DateTime? ValuationDate { get; set; }

        /// <summary>
        /// Bank accounts linked to this investment. It may be null when the response leaves it out.
        /// </summary>
        public List<InvestmentBankAccountInfoModel> BankAccounts { get; set; }

        public bool IsSrd2MessageEnabled { get; set; }

        public bool IsSrd2MessageActiveForInvestmentType { get; set; }

        #region performance info

        /// <summary>
        /// Evolution between last year-end valuation and current valuation (%).
        /// </summary>
        public decimal? YtdPercentage { get; set; }

        /// <summary>
        /// Capital gains gross between last year-end valuation and current valuation.
        /// </summary>
        public decimal? YtdProfitLoss { get; set; }

        /// <summary>
        /// Currency of <see cref="YtdProfitLoss" />.
        /// </summary>
        public string YtdProfitLossCurrency { get; set; }

        /// <summary>
        /// Evolution between start date and current valuation (%).
        /// </summary>
        public decimal? HistoricPercentage { get; set; }
        /// <summary>
        /// Capital gains gross between start date and last year-end valuation.
        /// </summary>
        public decimal? HistoricProfitLoss { get; set; }

        /// <summary>
        /// Currency of <see cref="HistoricProfitLoss" />.
        /// </summary>
        public string HistoricProfitLossCurrency { get; set; }

        #endregion

        /// <summary>
        /// Mandate holders on this investment. Each entry repeats the investment number and hashed
        /// id.
        /// </summary>
        public List<InvestmentMandateInfoModel> Mandates { get; set; }

        /// <summary>
        /// Url naar Performance pagina op wesbite.
        /// </summary>
        public string PerformanceInfoUrl { get; set; }
    }
}
