/*
 * Bank accounts offered for enrollment; an account's number can feed the sign-start request's
 * BankAccountNumber.
 */
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.Payconiq.Responses
{
    public class GetPayconiqEnrollmentBankAccountsResponse : ResponseBase<GeneralResultCode>
    {
        public List<BankAccountModel> EnrollmentBankAccounts { get; set; }
        public MessageModel Message { get; set; }
    }
}
