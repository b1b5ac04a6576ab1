/*
 * Extends SignStartRequestBase with the bank account number and the requested permanent usage
 * limit as a decimal.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Requests
{
    public class RequestNewCreditCardSignStartRequest : SignStartRequestBase
    {
        public string BankAccountNumber { get; set; }
        public decimal PermanentUsageLimit { get; set; }
    }
}
