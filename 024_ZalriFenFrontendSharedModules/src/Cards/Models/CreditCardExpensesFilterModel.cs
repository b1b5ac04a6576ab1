/*
 * Expense filter used by GetCreditCardExpensesRequest and
 * GetCreditCardBalanceAndTransactionRequest; each value is nullable and can stay unset, and no
 * range pair is cross-checked here.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class CreditCardExpensesFilterModel
    {
        #region Properties
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }
        public decimal? AmountLowerLimit { get; set; }
        public decimal? AmountUpperLimit { get; set; }
        public string Description { get; set; }
        public CreditCardExpensesTypeTransaction? Type { get; set; }
        #endregion
    }
}
