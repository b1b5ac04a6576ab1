/*
 * Holds one bank account as plain settable properties: its number in BBAN and IBAN form, type code
 * and text, user description, holder, balance with its date, debit limit, category, access rights,
 * ownership flags and card costs. The same type appears as the account in the details and
 * account-list responses, as the created account after account creation, and inside bank switch
 * overviews.
 */
using System;
using System.Collections.Generic;
using QuaroNo.Interfaces;
using QuaroNo.Models;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;


namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Models
{
    public class BankAccountModel : ModelBase, IListItem
    {
        public string BankAccountNumberBban { get; set; }
        public string BankAccountNumberIban { get; set; }
        public int TypeCode { get; set; }
        public string TypeDescription { get; set; }
        public string UserDescription { get; set; }

        public bool IsUserDescriptionModifiable { get; set; }
        public string Name { get; set; }
        public string NameHolder { get; set; }
        public decimal Balance { get; set; }
        public DateTime BalanceDate { get; set; }
        public bool HasReserve { get; set; }
        public decimal DebitLimit { get; set; }
        public BankAccountCategory Category { get; set; }
        /// <summary>
        /// This list has no initializer, so it stays null until assigned.
        /// </summary>
        public List<BankAccountAccessRight> AccessRights { get; set; }
        public bool IsInvestmentAccount { get; set; }
        public bool IsBankAccountHolder { get; set; }
        public string HashedIdOffice { get; set; }

        /// <summary>
        /// Cost of the creation of an new debit card
        /// </summary>
        public decimal CostNewDebitCard { get; set; }

        /// <summary>
        /// Cost of the creation of an new credit card
        /// </summary>
        public decimal CostNewCreditCard { get; set; }
    }
}
