/*
 * Returns a list of accounts and a message.
 */
using System.Collections.Generic;
using QuaroNo.Response;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Responses
{
    public class GetBankAccountsResponse : ResponseBase<GeneralResultCode>
    {
        /// <summary>
        /// Starts with an empty list, so a response whose list is never filled yields zero accounts
        /// instead of null.
        /// </summary>
        public GetBankAccountsResponse()
        {
            this.BankAccounts = new List<BankAccountModel>();
        }

        public List<BankAccountModel> BankAccounts { get; set; }
        public MessageModel Message { get; set; }
    }
}
