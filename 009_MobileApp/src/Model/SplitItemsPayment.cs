/*
 * Carries the same split-item quantity, amount, tax, discount and remaining-value fields as
 * SplitItems, but without refund, category, modifier or tax list data and without any
 * null-defaulting setters.
 */
namespace MobileApp.Model
{
    public class SplitItemsPayment
    {
        public int SplitID { get; set; }
        public int ItemID { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// Quantity and the four amounts after it are nullable, while the Left and Remaining values
        /// are plain types that default to 0.
        /// </summary>
        public int? Quantity { get; set; }
        public double? Amount { get; set; }
        public double? ItemTaxAmount { get; set; }
        public double? Discount { get; set; }
        public double? ItemODAmount { get; set; }
        public int LeftQuantityAfterSplit { get; set; }
        public double LeftAmountAfterSplit { get; set; }
        public double RemainingItemTaxAmount { get; set; }
        public double RemainingItemDiscount { get; set; }
        public double RemainingItemODAmount { get; set; }
    }
}
