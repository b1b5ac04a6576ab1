/*
 * Extends SignStartRequestBase with a single CardNumber string and nothing more.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestPinCreditCardSignStartRequest : SignStartRequestBase
    {
        public string CardNumber { get; set; }
    }
}
