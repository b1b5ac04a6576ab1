using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    /// <summary>
    /// Offers a further account of the given category; when set, the override action replaces
    /// whatever would normally follow the creation, such as a bank switch prompt.
    /// </summary>
    public class BankAccountCreationActionAskToCreateAdditionalBankAccountModel : IBankAccountCreationAction
    {
        /// <summary>
        /// De ingevulde categorie
        /// </summary>
        public BankAccountCategory Category { get; set; }

        /// <summary>
        /// De actie die genomen wordt na de eventuele aanvraag nieuwe rekening, 
        /// dit kan bijvoorbeeld zijn een overstaprekening naar SELVEZO vragen
        /// </summary>
        public IBankAccountCreationAction OverrideActionAfterBankAccountCreation { get; set; }
    }
}
