/*
 * Card, merchant and terminal identifiers with tip and tax amounts as double.
 */
namespace MobileApp.Model
{
    public class GiftCardTransactionRequest
    {
        public string CardNumber { get; set; }

        public string MerchantId { get; set; }

        public int UserId { get; set; }

        public string Tid { get; set; }

        public double TipAmount { get; set; }

        public double TaxAmount { get; set; }
    }
}
