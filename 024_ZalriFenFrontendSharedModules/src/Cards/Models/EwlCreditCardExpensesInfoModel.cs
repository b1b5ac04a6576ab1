/*
 * One entry of the list held by EwlTransactionsInquiryModel. It keeps the original amount and
 * currency ISO code next to the reconciliation amount and currency and the ExchangeRate between
 * them, but computes nothing.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class EwlCreditCardExpensesInfoModel
    {
        #region Properties

        public EwlCreditCardTransactionType TransactionType { get; set; }
        public string PanMasked { get; set; }
        public decimal OriginalAmount { get; set; }
        public string OriginalCurrencyIso { get; set; }
        public decimal AmountReconciliation { get; set; }
        public string ReconciliationCurrencyIso { get; set; }
        /// <summary>
        /// Not applied anywhere here: with OriginalAmount 100 and ExchangeRate 1.1,
        /// AmountReconciliation is not set to 110; it keeps whatever value is assigned.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        public string BeneficiaryName { get; set; }
        public string BeneficiaryMunicipality { get; set; }
        public string BeneficiaryCountry { get; set; }
        public string BeneficiaryMcc { get; set; }
        public string Description { get; set; }
        public DateTime DateTransaction { get; set; }
        public DateTime DateProcessing { get; set; }
        public bool IsRealTimeInfo { get; set; }

        #endregion Properties
    }
}
