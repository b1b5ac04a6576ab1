using System;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;

namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models
{
    /// <summary>
    /// Een openstaande bankrekening creatie
    /// </summary>
    public class BankAccountCreationModel : IListItem
    {
        /// <summary>
        /// Identifier of the pending request, used when cancelling it or signing its creation.
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// De indiendatum van de aanvraag
        /// </summary>
        public DateTime RequestDate { get; set; }

        /// <summary>
        /// Het type van de bankrekening
        /// </summary>
        public BankAccountCreationType Type { get; set; }

        /// <summary>
        /// Toegevoegde info door de backend ivm het type
        /// <example>IBAN00000000</example>
        /// </summary>
        public string TypeInfo { get; set; }

        /// <summary>
        /// Uitgebreide informatie, automatisch gegenereerde info in de backend
        /// </summary>
        public string TypeExtendedInfo { get; set; }

        /// <summary>
        /// De naam die opgegeven werd voor de bankrekening bij het aanvragen van een bankrekening
        /// </summary>
        public string BankAccountName { get; set; }

        /// <summary>
        /// Het rekeningnummer dat eventueel toegekend werd door het systeem
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// De huidige status van de creatie
        /// </summary>
        public BankAccountCreationStatus Status { get; set; }

        /// <summary>
        /// Eventuele extra informatie omtrent de status
        /// </summary>
        public string StatusInfo { get; set; }

        /// <summary>
        /// Of de aanvraag nog kan geannuleerd worden
        /// </summary>
        public bool IsCancelable { get; set; }
    }
}
