/*
 * Credit card specialization of CardInfoModel that adds an account number, delivery and statement
 * flags and decimal usage limit figures. It is carried whole by the expenses, balance, statements
 * and statement PDF requests. CreditCardStatementAvailableSince can stay null, while
 * CurrentUsageLimitDateTill defaults to DateTime.MinValue.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class CreditCardInfoModel : CardInfoModel
    {
        #region Properties
        public string CardBankAccountNumber { get; set; }
        public bool IsElectronicDeliveryMethod { get; set; }
        public decimal CurrentUsageLimit { get; set; }
        /// <summary>
        /// Stored as assigned; nothing here computes it from CurrentUsageLimit and CurrentExpenses.
        /// </summary>
        public decimal CurrentRemainingUsageLimit { get; set; }
        public string CurrentUsageLimitDescription { get; set; }
        public decimal CurrentExpenses { get; set; }
        public DateTime CurrentUsageLimitDateTill { get; set; }
        public decimal PermanentUsageLimit { get; set; }
        public bool IsLimitUpdatePending { get; set; }
        public bool IsCreditCardStatementAvailable { get; set; }
        public DateTime? CreditCardStatementAvailableSince { get; set; }
        public bool IsTransactionVsEnabled { get; set; }
        #endregion
    }
}
