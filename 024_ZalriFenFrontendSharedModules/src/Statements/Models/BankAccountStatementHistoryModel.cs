using System;
using QuaroNo.Interfaces;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Models
{
    /// <summary>
    /// Historia výpisov na účet
    /// </summary>
    public class BankAccountStatementHistoryModel : IListItem
    {
        /// <summary>
        /// Identifier used to ask for this statement's PDF.
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// Bežný účet klienta
        /// </summary>
        public string BankAccountNumber { get; set; }

        /// <summary>
        /// Rok výpisu.
        /// </summary>
        public int StatementYear { get; set; }

        /// <summary>
        /// Výpis číslo.
        /// </summary>
        public string StatementNumber { get; set; }

        /// <summary>
        /// Poznámka - dostupnosť výpisu - podmienky.
        /// </summary>
        public string Availability { get; set; }

        /// <summary>
        /// Výpis bol vygenerovany na vyžiadanie klienta = true; Inak false.
        /// </summary>
        public bool IsStatementDownloaded { get; set; }

        /// <summary>
        /// Je povolené stiahnuť si výpis - formou PDf (z mobilu, bankomatu, kioska - iba 12 mesiacov), ak false tak bankomat resp. kiosk pri tlači zobrazí "Výpis nie je možné vytlačiť. Viac informácií v pobočke banky."; Aktuálny výpis môže byť stiahnuty vždy.
        /// </summary>
        public bool IsStatementDownloadable { get; set; }

        /// <summary>
        /// Dátum prvej transakcie na výpise.
        /// </summary>
        public DateTime DateStatementStart { get; set; }

        /// <summary>
        /// Dátum poslednej transakcie na výpise.
        /// </summary>
        public DateTime DateStatementEnd { get; set; }

        /// <summary>
        /// Zobrazovaná hodnota od do.
        /// </summary>
        public string DisplayDateStatementStartTillEnd { get; set; }
    }
}
