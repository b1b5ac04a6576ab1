/*
 * Summary of one payment file: its id and texts, the transaction count and totals both overall and
 * per currency, source, type, removable and read-only flags, status and signing status with their
 * dates, and the creating user.
 */
using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models
{
    public class PaymentFileModel
    {
        public string HashedId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Reference { get; set; }
        public int CountTransactions { get; set; }
        public decimal SumTransactions { get; set; }
        /// <summary>
        /// Keyed by currency string; for example, transfers of 50 and 25 in one currency give a
        /// single entry holding 75.
        /// </summary>
        public Dictionary<string, decimal> SumTransactionsByCurrency { get; set; }
        public PaymentFileSource Source { get; set; }
        public bool IsRemovable { get; set; }
        public bool IsReadOnly { get; set; }
        public PaymentFileType Type { get; set; }
        public PaymentFileStatus Status { get; set; }
        public PaymentFileSigningStatus SigningStatus { get; set; }
        public DateTime DateCreation { get; set; }
        public DateTime DateStatus { get; set; }
        public DateTime DateSigningStatus { get; set; }
        public string UsernameCreation { get; set; }
    }
}
