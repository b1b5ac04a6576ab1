/*
 * Request carrying the account number whose fiscal information is wanted.
 */
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Requests
{
    public class GetFiscalInfoRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }
    }
}
