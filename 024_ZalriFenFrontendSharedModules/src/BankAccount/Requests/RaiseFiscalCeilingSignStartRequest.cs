/*
 * Start step of raising the fiscal ceiling, adding the account number and the requested ceiling
 * amount to SignStartRequestBase.
 */
using ZalriFen.Frontend.Shared.Communication.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Requests
{
    public class RaiseFiscalCeilingSignStartRequest : SignStartRequestBase
    {
        public string BankAccountNumber { get; set; }
        public decimal RaisedFiscalCeilingAmount { get; set; }
    }
}
