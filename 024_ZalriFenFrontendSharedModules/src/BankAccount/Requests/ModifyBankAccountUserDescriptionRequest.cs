/*
 * Request pairing an account number with the new user description for that account.
 */
using System.ComponentModel.DataAnnotations;
using QuaroNo.Request;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Requests
{
    public class ModifyBankAccountUserDescriptionRequest : RequestBase
    {
        public string BankAccountNumber { get; set; }

        public string Description { get; set; }
    }
}
