/*
 * Holds one direct debit transaction line with its own Id rather than BaseEntity's; TranAmount is
 * text, and TranDate is null when unset.
 */
using System;

namespace ValtaTra.Engage.Models
{
    public class DirectDebitPayment
    {
        public long Id { get; set; }
        public string TranDescription { get; set; }
        public string TranType { get; set; }
        public DateTime? TranDate { get; set; }
        public string TranAmount { get; set; }
        public bool Actioned { get; set; }
        public long InvoiceId { get; set; }
    }
}
