/*
 * One gift card sale record. Amount, UserID and TransactionId are nullable, so null marks an
 * absent value; CreatedDateTime is text that is not parsed here.
 */
namespace MobileApp.Model
{
    public class GiftCardSaleDetailsResponse
    {
        public int ID { get; set; }

        public string GiftCardNumber { get; set; }

        public double? Amount { get; set; }

        public string Type { get; set; }

        public string CreatedDateTime { get; set; }

        public int? UserID { get; set; }

        public int? TransactionId { get; set; }

        public string InvoiceNumber { get; set; }
    }
}
