/*
 * Header of a payment data object: ephemeral public key, public key hash and transaction id, all
 * as strings.
 */
namespace MobileApp.PayeezyModel
{
    public class Header
     {
        public string ephemeralPublicKey { get; set; }
        public string publicKeyHash { get; set; }
        public string transactionId { get; set; }
    }
}
