/*
 * Holds one expense line (transaction and processing dates, description, decimal amount) with the
 * expense period bounds and usage limit figures; unset DateTime values default to
 * DateTime.MinValue.
 */
using System;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class CreditCardExpensesInfoModel
    {
        #region Properties
        public DateTime DateExpensesStart { get; set; }
        public DateTime DateExpensesEnd { get; set; }
        public int UsageLimit { get; set; }
        public int TempUsageLimit { get; set; }
        public int Cumul { get; set; }
        public DateTime DateTransaction { get; set; }
        public DateTime DateProcessing { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        #endregion
    }
}
