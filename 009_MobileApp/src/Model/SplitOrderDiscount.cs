/*
 * Order-level discount record tied to a split and an item, with optional price, amount, discount
 * id and invoice id, and two boolean flags.
 */
namespace MobileApp.Model
{
    public class SplitOrderDiscount
    {
        public int ID { get; set; }
        public string Discount { get; set; }
        public decimal? Price { get; set; }
        public int? DiscountID { get; set; }
        public int? InvoiceId { get; set; }
        public decimal? Amount { get; set; }
        public bool DollarOrPercent { get; set; }
        public int ItemId { get; set; }
        public int SplitId { get; set; }
        public bool CustomDiscount { get; set; }
    }
}
