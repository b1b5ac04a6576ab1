/*
 * Discount applied within a split, with its invoice, price, amount and discount text; Price and
 * Amount may be null.
 */
namespace MobileApp.Model
{
    public class SplitItemsDiscount
    {
        public long ID { get; set; }
        public int SplitId { get; set; }
        public string InvoiceId { get; set; }
        public decimal? Price { get; set; }
        public decimal? Amount { get; set; }
        public string Discount { get; set; }
    }
}
