/*
 * Holds a third-party clause: who benefits from it and when it expires.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Models
{
    public class BankAccountThirdPartyClauseModel
    {
        public string Beneficiary { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
