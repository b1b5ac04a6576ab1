/*
 * Holds one investment bank account as the frontend receives it: account identity and category,
 * the user description and whether it may be edited, access rights, the balance with its currency
 * and an update flag, the holdings list, and two nullable profit/loss figures. Each profit/loss
 * figure carries its own currency string.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Interfaces;
using QuaroNo.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Investments.Models
{
    public class InvestmentBankAccountInfoModel : ModelBase, IListItem
    {
        public string BankAccountNumber { get; set; }
        public string BankAccountName { get; set; }
        public string BankAccountTypeDescription { get; set; }
        public BankAccountCategory BankAccountCategory { get; set; }

        /*
         * User given description, user can make it empty (and get blank), but will have default - 'BankAccountName'
         * IsBankAccountUserDescriptionModifiable - restrict the user ability to change description
        */
        public string BankAccountUserDescription { get; set; }
        public bool IsBankAccountUserDescriptionModifiable { get; set; }

        public List<BankAccountAccessRight> BankAccountAccessRights { get; set; }

        public string NameHolder { get; set; }
        public string InvestmentNumber { get; set; }
        public string InvestmentHashedId { get; set; }
        public DateTime? ValuationDate { get; set; }
        /// <summary>
        /// This is non-nullable, so an unset balance reads 0 and this field alone cannot tell it
        /// apart from a real zero.
        /// </summary>
        public decimal Balance { get; set; }
        public string Currency { get; set; }
        public bool IsBalanceSuccessfullyUpdated { get; set; }
        public List<InvestmentHoldingInfoModel> Holdings { get; set; }
        /// <summary>
        /// Null when no figure is supplied; its currency is read from HistoricProfitLossCurrency,
        /// not from Currency.
        /// </summary>
        public decimal? HistoricProfitLoss { get; set; }
        public string HistoricProfitLossCurrency { get; set; }
        public decimal? YtdProfitLoss { get; set; }
        public string YtdProfitLossCurrency { get; set; }
    }
}
