/*
 * One subset of a payment file: its texts, the debit IBAN and execution date, the transaction
 * count and totals overall and per currency, a consult flag, and enums for priority, type, subset
 * type, processing, purpose and cost.
 */
using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileSubsetModel
    {
        public string HashedId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Reference { get; set; }
        public string DebitIban { get; set; }
        public DateTime ExecutionDate { get; set; }
        /// <summary>
        /// This count is a long, while the file-level CountTransactions is an int.
        /// </summary>
        public long CountTransactions { get; set; }
        public decimal SumTransactions { get; set; }
        public Dictionary<string, decimal> SumTransactionsByCurrency { get; set; }
        public bool CanConsultTransactions { get; set; }
        public PaymentFilePriority Priority { get; set; }
        public PaymentFileType Type { get; set; }
        public PaymentFileSubsetType SubsetType { get; set; }
        public PaymentFileProcessingType ProcessingType { get; set; }
        public PaymentFilePurpose Purpose { get; set; }
        /// <summary>
        /// Nullable, so null means no cost type was given, unlike the other enum fields, which hold
        /// a value.
        /// </summary>
        public PaymentFileCostType? Cost { get; set; }
    }
}
