using System;
using ZalriFen.Frontend.Shared.Modules.XS2A.Enums;

namespace ZalriFen.Frontend.Shared.Modules.XS2A.Models
{
    /// <summary>
    /// One payment in a PIS consent as shown to the user before signing.
    /// </summary>
    public class XS2APaymentModel
    {
        /// <summary>
        /// Iban of creditor
        /// </summary>
        public string CreditorBankAccountNumber { get; set; }

        /// <summary>
        /// Name of creditor
        /// </summary>
        public string CreditorName { get; set; }

        /// <summary>
        /// Iban of debtor
        /// </summary>
        public string DebtorBankAccountNumber { get; set; }

        /// <summary>
        /// Name of debtor
        /// </summary>
        public string DebtorName { get; set; }

        /// <summary>
        /// Execution date
        /// </summary>
        public DateTime ExecutionDate { get; set; }

        /// <summary>
        /// Amount of TransferCurrency
        /// </summary>
        public decimal InstructedAmount { get; set; }

        /// <summary>
        /// Currency of InstructedAmount
        /// </summary>
        public string InstructedCurrency { get; set; }

        /// <summary>
        /// Mededeling, geen vrije format
        /// </summary>
        public string Statement { get; set; }

        /// <summary>
        /// PaymentType as description
        /// </summary>
        public string BankAccountTypeDescription { get; set; }
    }
}
