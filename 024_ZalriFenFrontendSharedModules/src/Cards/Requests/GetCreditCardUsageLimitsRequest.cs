/*
 * Request derived from RequestBase that carries one CardNumber string.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class GetCreditCardUsageLimitsRequest : RequestBase
    {
        public string CardNumber { get; set; }
    }
}
