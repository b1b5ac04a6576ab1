using System;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    /// <summary>
    /// Fields shared by all transaction list items; derived types add the rest.
    /// </summary>
    public abstract class TransactionBaseModel
    {
        /// <summary>
        /// Used to determine the account of the debit transaction.
        /// </summary>
        public string DebitBankAccountNumber { get; set; }

        /// <summary>
        /// When requesting the details of 1 transaction, send this back to the backend. Cannot be traced back to the original transaction reference.
        /// Note! should this transaction result in an existing transaction being delete (when clicking yes, when clicking cancel or when deleting an in-progress-transaction) then you need to clear caches! Go to section of transaction "Overview" in backend for in-depth information about this
        /// </summary>
        public string HashedId { get; set; }

        /// <summary>
        /// Need this to determine icon
        /// </summary>
        public int TransactionType { get; set; }

        /// <summary>
        /// Short description eg. Sepa, KBC-beleggingsfonden
        /// </summary>
        public string TransactionTypeDescription { get; set; }

        /// <summary>
        /// eg. Storing number of (mobile) payment
        /// </summary>
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// To be used when sending unsigned transactions to an in-progress table
        /// </summary>
        public string FormNumber { get; set; }

        /// <summary>
        /// Bedrag
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// CurrencyIso
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Documentnummer
        /// </summary>
        public int StatementNumber { get; set; }

        /// <summary>
        /// Date can be ignored in mobile, is 01/01/1986 with time 12:00 am
        /// </summary>
        public DateTime DateStatement { get; set; }

        /// <summary>
        /// Which datetime to display to end user
        /// </summary>
        public DateTime DateTransactionDisplay { get; set; }

        /// <summary>
        /// Date when a transaction was made. Consolidated date AM UP (Transaction also from Invest)
        /// </summary>
        public DateTime DateTransactionConsolidated { get; set; }

        /// <summary>
        /// Boekingsdatum
        /// </summary>
        public DateTime DateTransaction { get; set; }

        /// <summary>
        /// Can transactions can have a AM UP date and a boring date?
        /// </summary>
        public bool IsDateTransactionDivergent { get; set; }

        /// <summary>
        /// No clear definition of what this should be
        /// </summary>
        public string TransactionMessage { get; set; }


        /// <summary>
        /// Omschrijving - Either Account/Beneficiary or Statement, depending if the transaction is a Credit or Debit transaction
        /// </summary>
        public string Description { get; set; }
    }
}
