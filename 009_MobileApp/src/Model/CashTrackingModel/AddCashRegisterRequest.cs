/*
 * Carries one cash-register count between the app and its service: how many of each bill and coin
 * were counted, the submitted and check totals, and the user and permission ids tied to the count.
 */
namespace MobileApp.Model.CashTrackingModel
{
    public class AddCashRegisterRequest
    {
        public string LoggedInUserName { get; set; }
        public int CRId { get; set; }
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        /// <summary>
        /// Starts at 0 rather than null, so a request built without setting it sends a zero total;
        /// it stays nullable, so a caller can still store null on purpose.
        /// </summary>
        public double? TotalCashCount { get; set; } = 0;
        public bool IsMerchantDevicePin { get; set; }
        public bool IsAccessToCashDrawer { get; set; }
        public bool IsAccessToCashOutIn { get; set; }
        /// <summary>
        /// Each Count_ field holds how many of that bill or coin were counted, not a money amount;
        /// nothing in this type multiplies them into TotalCashCount.
        /// </summary>
        public int Count_dollar_100 { get; set; }
        public int Count_dollar_50 { get; set; }
        public int Count_dollar_20 { get; set; }
        public int Count_dollar_10 { get; set; }
        public int Count_dollar_5 { get; set; }
        public int Count_dollar_2 { get; set; }
        public int Count_dollar_1 { get; set; }
        public int Count_coin_50c { get; set; }
        public int Count_coin_25c { get; set; }
        public int Count_coin_10c { get; set; }
        public int Count_coin_5c { get; set; }
        public int Count_coin_1c { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Dates are plain strings, so their format is whatever the sender writes; this type does
        /// no parsing.
        /// </summary>
        public string CreatedDate { get; set; }
        public int? CreatedBy { get; set; }
        public string ModifiedDate { get; set; }
        public int? UserId { get; set; }
        public int? ParentUserId { get; set; }
        public bool? IsSubUser { get; set; }
        public string FilterDate { get; set; }
        public bool IsLastSubmitted { get; set; }
        public double TotalCheck { get; set; }
        public double TotalTipOnCard { get; set; }
        public double TotalCash { get; set; }
        public int NoOfChecks { get; set; }
        public double? TotalSubmittedCash { get; set; } = 0;
        public string ReceiptNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsSubmittedToRegister { get; set; }
        /// <summary>
        /// Both user ids start at 0 rather than null, in the same way as the totals above.
        /// </summary>
        public int? CashDrawerPermissionUserId { get; set; } = 0;
        public int? CashSaleUserId { get; set; } = 0;
    }
}
