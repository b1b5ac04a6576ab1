/*
 * Standard transaction detail that extends TransactionBaseModel with the balance after the
 * transaction, the credit party's account, BIC, bank and address, the original amount and
 * currency, cost texts, the transfer type, exchange rate text and the creation date.
 */
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;
using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionStandardModel : TransactionBaseModel
    {
        public decimal BalanceAfterTransaction { get; set; }

        public string CreditBankAccountNumber { get; set; }

        /// <summary>
        /// Tells whether CreditBankAccountNumber holds an IBAN; the number itself is a string
        /// either way.
        /// </summary>
        public bool IsCreditBankAccountNumberIban { get; set; }

        public string CreditBic { get; set; }

        public string CreditName { get; set; }

        public string CreditAddress { get; set; }

        public string CreditPostalCode { get; set; }

        public string CreditCity { get; set; }

        public string CreditCountry { get; set; }

        public string CreditBank { get; set; }

        public decimal AmountOriginal { get; set; }

        public string CurrencyOriginal { get; set; }

        public string CostsType { get; set; }

        public string CostsDomestic { get; set; }

        public string CostsForeign { get; set; }

        public string CostsTaxes { get; set; }

        public TransactionTransferType TransactionTransferType { get; set; }

        /// <summary>
        /// Exchange rate information is kept as a string, so no rate is computed from it in this
        /// class.
        /// </summary>
        public string ExchangeRateInfo { get; set; }

        public DateTime DateCreation { get; set; }
    }
}
