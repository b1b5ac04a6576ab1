/*
 * Request derived from RequestBase that carries one BankAccountNumber string.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestNewDebitCardRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
