/*
 * Request for the account list that carries one BankAccountInfoType value.
 */
using QuaroNo.Request;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Requests
{
    public class GetBankAccountsRequest : RequestBase
    {
        public BankAccountInfoType InfoType { get; set; }
    }
}
