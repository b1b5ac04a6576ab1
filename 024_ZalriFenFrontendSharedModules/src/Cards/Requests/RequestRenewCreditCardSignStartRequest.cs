/*
 * Extends SignStartRequestBase with the card number, a CardRenewalReason and a CardRenewalWithRisk
 * flag, the same renewal fields the debit start request carries.
 */
using ZalriFen.Frontend.Shared.Communication.Request;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestRenewCreditCardSignStartRequest : SignStartRequestBase
    {
        public string CardNumber { get; set; }
        public CardRenewalReason CardRenewalReason { get; set; }
        public bool CardRenewalWithRisk { get; set; }
    }
}
