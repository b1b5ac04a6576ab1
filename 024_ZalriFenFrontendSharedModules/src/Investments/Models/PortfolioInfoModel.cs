/*
 * A portfolio as a list item, shaped like InvestmentInfoModel but smaller: number, name, type,
 * risk text, balance with currency, valuation date and two flags.
 */
using System;
using QuaroNo.Interfaces;
using QuaroNo.Models;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Models
{
    public class PortfolioInfoModel : ModelBase, IListItem
    {
        public string HashedId { get; set; }

        public string PortfolioNumber { get; set; }

        public string Name { get; set; }

        public InvestmentTypeModel TypeInfo { get; set; }

        public string RiskInfo { get; set; }

        public decimal Balance { get; set; }

        public string Currency { get; set; }

        /// <summary>
        /// Nullable, so a missing valuation date stays null instead of taking default(DateTime).
        /// </summary>
        public DateTime? ValuationDate { get; set; }

        public bool IsSrd2MessageEnabled { get; set; }

        public bool IsSrd2MessageActiveForInvestmentType { get; set; }
    }
}
