/*
 * Asks to start a payment for a decimal amount with a description, optionally naming the card to
 * use.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.MobilePayment.Requests
{
    public class InitiateMobilePaymentRequest : RequestBase
    {
        public string SelectedCardHashedId { get; set; } // Empty -> Default
        public decimal Amount { get; set; }
        public string Description { get; set; }
    }
}
