/*
 * One direct debit as a list item: its id and number, the debited bank account, the creditor,
 * status, refusal, type and mandate enums, four dates, and two flags about refusal changes.
 */
using System;
using QuaroNo.Interfaces;
using ZalriFen.Frontend.Shared.Modules.BankAccount.Models;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;

namespace ZalriFen.Frontend.Shared.Modules.DirectDebits.Models
{
    public class DirectDebitModel : IListItem
    {
        public string HashedId { get; set; }

        public string Number { get; set; }

        public BankAccountModel BankAccount { get; set; }

        public CreditorModel Creditor { get; set; }

        public DirectDebitStatus Status { get; set; }

        public DirectDebitRefusalStatus RefusalStatus { get; set; }

        public DirectDebitType Type { get; set; }

        public MandateType MandateType { get; set; }

        /// <summary>
        /// These dates are not nullable, so if a date is never assigned it holds default(DateTime)
        /// rather than null.
        /// </summary>
        public DateTime LastExecutionDate { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime LastRefusalUpdateDate { get; set; }

        public DateTime LastStatusUpdateDate { get; set; }

        public string RecoveryType { get; set; }

        /// <summary>
        /// Both flags are set by the sender; the model does not derive them from Status or
        /// RefusalStatus.
        /// </summary>
        public bool IsRefusalModifiable { get; set; }

        public bool IsRefusalCancelModifiable { get; set; }
    }
}
