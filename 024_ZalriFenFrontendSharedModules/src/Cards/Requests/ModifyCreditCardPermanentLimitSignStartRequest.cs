/*
 * Extends SignStartRequestBase with the card number and the requested permanent usage limit as a
 * decimal.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class ModifyCreditCardPermanentLimitSignStartRequest : SignStartRequestBase
    {
        public string CardNumber { get; set; }
        public decimal PermanentUsageLimit { get; set; }
    }
}
