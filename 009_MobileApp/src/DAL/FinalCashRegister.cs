/*
 * Stored row for one final cash count on a register. It holds totals as nullable doubles,
 * per-denomination counts as nullable ints, and owner and state flags. GetPastCountDetail reads it
 * by ID only when IsActive is true and IsDeleted false.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class FinalCashRegister
    {
        public int ID { get; set; }
        /// <summary>
        /// Nullable; read back as 0 when absent and used to look up the register by its CT_UserId.
        /// </summary>
        public Nullable<int> RegisterId { get; set; }
        public Nullable<int> UserId { get; set; }
        public Nullable<int> ParentUserId { get; set; }
        public Nullable<System.DateTime> CreatedDateTime { get; set; }
        public Nullable<double> TotalCashAmount { get; set; }
        public Nullable<double> TotalCashSale { get; set; }
        public Nullable<double> TotalCashInAmount { get; set; }
        public Nullable<double> TotalCashOutAmount { get; set; }
        public Nullable<double> TotalCheckAmount { get; set; }
        public Nullable<double> TotalTipOnCard { get; set; }
        public Nullable<double> ExtraCashAmount { get; set; }
        public Nullable<double> TotalAmount { get; set; }
        /// <summary>
        /// Null denomination counts, here and in the fields below, are reported as 0 by
        /// GetPastCountDetail.
        /// </summary>
        public Nullable<int> Count_dollar_100 { get; set; }
        public Nullable<int> Count_dollar_50 { get; set; }
        public Nullable<int> Count_dollar_20 { get; set; }
        public Nullable<int> Count_dollar_10 { get; set; }
        public Nullable<int> Count_dollar_5 { get; set; }
        public Nullable<int> Count_dollar_2 { get; set; }
        public Nullable<int> Count_dollar_1 { get; set; }
        public Nullable<int> Count_coin_50c { get; set; }
        public Nullable<int> Count_coin_25c { get; set; }
        public Nullable<int> Count_coin_10c { get; set; }
        public Nullable<int> Count_coin_5c { get; set; }
        public Nullable<int> Count_coin_1c { get; set; }
        public bool IsCountWithDenomination { get; set; }
        /// <summary>
        /// When true, only a ParentUserId equal to the caller lets GetPastCountDetail return this
        /// row; when false, a matching UserId also does.
        /// </summary>
        public bool IsSubUser { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
    }
}
