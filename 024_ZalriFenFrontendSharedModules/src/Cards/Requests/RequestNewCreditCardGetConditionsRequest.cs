/*
 * Request derived from RequestBase carrying one BankAccountNumber string.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestNewCreditCardGetConditionsRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
