using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    /// <summary>
    /// Offers a recurring transfer between two accounts; the amount is a monthly upper bound, so
    /// zero or negative values make no usable offer.
    /// </summary>
    public class BankAccountCreationActionAskToCreateRecurringTransferModel : IBankAccountCreationAction
    {
        /// <summary>
        /// De rekening die gedebiteerd moet worden in de bestendige overdracht
        /// </summary>
        public BankAccountModel BankAccountDebit { get; set; }
        /// <summary>
        /// De rekening die gecrediteerd moet worden in de bestendige overdracht
        /// </summary>
        public BankAccountModel BankAccountCredit { get; set; }
        /// <summary>
        /// De hoogste maandelijkse bestendige overdracht bedrag
        /// </summary>
        public decimal MaxAmountRecurringTransfer { get; set; }
    }
}
