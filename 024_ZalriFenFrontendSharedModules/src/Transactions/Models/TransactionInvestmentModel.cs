/*
 * Investment transaction detail that extends TransactionBaseModel. The amounts now, before and
 * after each come as a decimal and as a preformatted string, and the class does not derive one
 * from the other. Other fields cover the savings coupon, opening and expiry dates, fund data, and
 * interest and fund percentages.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionInvestmentModel : TransactionBaseModel
    {
        public decimal AmountNow { get; set; }

        public string AmountNowFormatted { get; set; }

        public decimal AmountBefore { get; set; }

        public string AmountBeforeFormatted { get; set; }

        public decimal AmountAfter { get; set; }

        public string AmountAfterFormatted { get; set; }

        public string InvestmentDescription { get; set; }

        public bool IsDisplayedInShares { get; set; }

        /// <summary>
        /// SavingsCouponNumber is a string, while CouponNumber below is a separate int; they are
        /// independent fields.
        /// </summary>
        public string SavingsCouponNumber { get; set; }

        public DateTime DateOpening { get; set; }

        public DateTime DateExpiry { get; set; }

        public bool IsFund { get; set; }

        public decimal Fund { get; set; }

        public int CouponNumber { get; set; }

        public decimal InterestPercentage { get; set; }

        public decimal InterestPercentage45 { get; set; }

        public decimal InterestPercentage67 { get; set; }

        public decimal FundPercentage1 { get; set; }

        public decimal FundPercentage2 { get; set; }

        public decimal FundPercentage3 { get; set; }

        public decimal FundPercentage4 { get; set; }
    }
}
