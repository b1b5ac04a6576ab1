/*
 * Records one cash-in or cash-out against a register, with a reason, the denominations picked and
 * the amounts moved.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class CashRecordRequest
    {
        public int CashRecordId { get; set; }
        public int RegisterId { get; set; }
        /// <summary>
        /// CashOutAmount and CashInAmount are separate fields, so both are sent whichever way this
        /// flag is set.
        /// </summary>
        public bool IsCashOut { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// The isSelected_ flags mark which bills and coins were picked, unlike the Count_ fields
        /// of a cash count, which hold quantities.
        /// </summary>
        public bool isSelected_dollar_100 { get; set; }
        public bool isSelected_dollar_50 { get; set; }
        public bool isSelected_dollar_20 { get; set; }
        public bool isSelected_dollar_10 { get; set; }
        public bool isSelected_dollar_5 { get; set; }
        public bool isSelected_dollar_2 { get; set; }
        public bool isSelected_dollar_1 { get; set; }
        public bool isSelected_coin_50c { get; set; }
        public bool isSelected_coin_25c { get; set; }
        public bool isSelected_coin_10c { get; set; }
        public bool isSelected_coin_5c { get; set; }
        public bool isSelected_coin_1c { get; set; }
        /// <summary>
        /// All three amounts start at 0, not null, so an amount that is never set is sent as zero.
        /// </summary>
        public double? CashOutAmount { get; set; } = 0;
        public double? CashInAmount { get; set; } = 0;
        public double? OtherCashAmount { get; set; } = 0;
        public bool isPastCount { get; set; }
        public bool isActive { get; set; }
        public bool isDeleted { get; set; }
        public string CreatedDate { get; set; }
        public int? CreatedBy { get; set; }
        public string ModifiedDate { get; set; }
        public bool isRegisterNew { get; set; }
        public string LoggedInUserName { get; set; }
        public int? CashDrawerPermissionUserId { get; set; } = 0;
        public int? CashSaleUserId { get; set; } = 0;
        public int? ParentUserId { get; set; }
        public string UserName { get; set; }
    }
}
