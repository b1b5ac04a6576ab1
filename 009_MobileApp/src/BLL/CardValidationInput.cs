/*
 * Bundles a user's ID with card number, expiry and CVV strings for a card validation request.
 */
namespace MobileApp.BLL
{
    public class CardValidationInput
    {
        public long UserId { get; set; }
        public string CardNo { get; set; }
        public string Expiry { get; set; }
        public string Cvv { get; set; }
    }
}
