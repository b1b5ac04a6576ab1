using System;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.Statements.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Statements.Models
{
    /// <summary>
    /// Informácie k Výpisom z účtu
    /// </summary>
    public class BankAccountStatementInfoModel : IListItem
    {
        /// <summary>
        /// Account details the statement information belongs to.
        /// </summary>
        public BankAccountModel BankAccountModel { get; set; }

        /// <summary>
        /// Dátum poslednej odpovede zo serveru na výpis - pre aktuálny výpis sa ako parameter použije posledný strom z historii výpisov, vo forme 'yyyy/mm/dd'.
        /// </summary>
        public DateTime DateSending { get; set; }

        /// <summary>
        /// DateSending ako description
        /// </summary>
        public string DateSendingDescription { get; set; }

        /// <summary>
        /// Účet uzavrety = true
        /// </summary>
        public bool IsBankAccountClosed { get; set; }

        /// <summary>
        /// Požiadavka ASP = true; Inak false.
        /// </summary>
        public bool IsApplicationAsp { get; set; }

        /// <summary>
        /// PAPER - prebieha nastavovanie papierového formátu na stranu banky; INFO_ONLY - na vybranom účte je iba informatívny výpis; PDF - prebieha nastavovanie elektronického formátu na stranu banky; EMAIL - prebieha konverzia výpisu do emailu na strane banky; NONE - výpis nie je podporovaný kanálom; ASP_STATEMENT - prebieha nastavovanie elektronického formátu spojené s Aplikáciou Smartphone - Poster (Fortuna účet) na stranu banky; CANCELING_ASP - prebieha nastavovanie elektronického formátu spojené s Aplikáciou Smartphone - Zrušenie Postera (Fortuna účet) na stranu banky; PAPER_TO_ASP - prebieha konverzia do elektronického formátu spojené s Aplikáciou Smartphone - Poster (Fortuna účet) na stranu banky; ASP_TO_PAPER - prebieha konverzia do b/o (papierového) formátu spojené s Aplikáciou Smartphone - Poster (Fortuna účet) na stranu banky.
        /// </summary>
        public StatementMode StatementMode { get; set; }

        /// <summary>
        /// Dátum s najstaršou transakciou na výpise z účtu. Kriteriom je zadané číslo účtu - pre aktuálny výpis sa ako parameter použije posledný strom z historii výpisov, vo forme 'yyyy/mm/dd'.
        /// </summary>
        public DateTime DateOldestTransfer { get; set; }

        /// <summary>
        /// Zobrazuje sa, ak je k dispozícií informácia pre výpisy - pre aktuálny výpis - pluska: účet transakcionalny? true: účet nie je prázdny? true; inak false.
        /// </summary>
        public bool StatementsAvailable { get; set; }

        /// <summary>
        /// Nové položky pre historii výpisov, od posledního activovania stránky so zoznamom výpisov.
        /// </summary>
        public int NewItemsInHistoryCount { get; set; }
    }
}
