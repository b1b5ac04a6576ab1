/*
 * One transaction in a payment file subset: the amount and currency, the creditor's account, BIC,
 * name and address, the statement and its type, the circular-check delivery and layout, the status
 * with its date, and creation and modification audit data.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileTransactionModel
    {
        public string HashedId { get; set; }

        public string End2EndID { get; set; }
        /// <summary>
        /// The amount carries no currency of its own, which is why totals elsewhere are grouped per
        /// currency string.
        /// </summary>
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string CreditBankAccountNumber { get; set; }
        public string CreditBic { get; set; }
        public string CreditName { get; set; }
        public string CreditAddress { get; set; }
        public string CreditZipCode { get; set; }
        public string CreditCity { get; set; }
        public string CreditCountryIso { get; set; }
        public string Statement { get; set; } // With or Without structured statement
        public PaymentFileStatementType StatementType { get; set; }
        public PaymentFileCircularCheckDeliveryInstruction CircularCheckDeliveryInstruction { get; set; }

        public PaymentFileCircularCheckLayout CircularCheckLayout { get; set; }
        public PaymentFileTransactionStatus TransactionStatus { get; set; }
        /// <summary>
        /// Like the audit dates below, this is a non-nullable DateTime, so an unset value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateStatus { get; set; }

        public string NameUserCreation { get; set; }
        public DateTime DateUserCreation { get; set; }

        public string NameUserModification { get; set; }
        public DateTime DateUserModification { get; set; }
    }
}
