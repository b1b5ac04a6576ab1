/*
 * Request carrying the one account number whose details are wanted.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Requests
{
    public class GetBankAccountDetailsRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
