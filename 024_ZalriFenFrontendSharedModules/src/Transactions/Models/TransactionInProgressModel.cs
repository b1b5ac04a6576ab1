/*
 * Flat view of a transaction still in progress. It holds the amount and currency, the debit
 * account with its balance, the credit party's BIC, account and address, and the execution date
 * with a display label. An IsCancelable flag, beneficiary verification info and a message complete
 * it.
 */
using System;
using ZalriFen.Frontend.Shared.Modules.Beneficiaries.Models;
using ZalriFen.Frontend.Shared.Modules.Transactions.Enum;

namespace ZalriFen.Frontend.Shared.Modules.Transactions.Models
{
    public class TransactionInProgressModel
    {
        public string HashedID { get; set; }
        public string Currency { get; set; }
        public decimal Amount { get; set; }

        public string Description { get; set; }

        public string TransactionMessage { get; set; }

        public TransactionInProgressType Type { get; set; }

        /// <summary>
        /// A plain int that is kept apart from the Type enum above; this class does not derive one
        /// from the other.
        /// </summary>
        public int TransactionType { get; set; }

        public string DebitBankAccountNumber { get; set; }

        public string DebitBankAccountTypeDescription { get; set; }

        public string DebitBankAccountUserDescription { get; set; }

        public string DebitName { get; set; }

        public decimal DebitBalance { get; set; }

        public string CreditBic { get; set; }


        public string CreditName { get; set; }

        public string CreditBankAccountNumber { get; set; }


        public string CreditAddress { get; set; }

        public string CreditPostalCode { get; set; }

        public string CreditCity { get; set; }

        public string CreditCountry { get; set; }

        public DateTime ExecutionDate { get; set; }

        public string ExecutionDateLabel { get; set; }

        public bool IsCancelable { get; set; }

        public BeneficiaryVerificationModel BeneficiaryVerificationInfo { get; set; }

        /// <summary>
        /// MessageModel is written with its namespace because this file does not import
        /// QuaroNo.Response.
        /// </summary>
        public QuaroNo.Response.MessageModel Message { get; set; }
    }
}
