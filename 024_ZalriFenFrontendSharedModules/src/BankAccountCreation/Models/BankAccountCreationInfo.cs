using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    /// <summary>
    /// Describes one account type that can be opened, as shown in the overview and detail screens.
    /// </summary>
    public class BankAccountCreationInfo
    {
        /// <summary>
        /// Display name of the account type.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Image reference shown next to the account type.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// De bankrekening creatie type voor deze aanvraag
        /// </summary>
        public BankAccountCreationType Type { get; set; }

        /// <summary>
        /// Lijst van unieke selling points van deze bankrekening
        /// </summary>
        public List<string> UniqueSellingPoints { get; set; }

        /// <summary>
        /// De korte informatie, op het overzicht getoond
        /// </summary>
        public string ShortInfo { get; set; }

        /// <summary>
        /// De lange informatie, bij het zien van de details getoond
        /// </summary>
        public string LongInfo { get; set; }

        /// <summary>
        /// De categorie van deze rekening
        /// </summary>
        public BankAccountCategory Category { get; set; }
        /// <summary>
        /// Index om de bankrekening in een bepaalde sequence te tonen, 
        /// bv de checkingbankaccount eerst, daarna investeringsrekeningen etc etc
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Toont ob de toggle voor "ne kaart erbij" wordt getoond
        /// bij een nieuw aan te vragen bankrekening
        /// </summary>
        public bool IsCardApplicationAllowed { get; set; }
    }
}
