/*
 * Models invoices: Invoices wraps a list that starts empty, and each Invoice holds the invoice's
 * document bytes, dates, amounts and payment details. Most money values are strings, so they must
 * be parsed before any arithmetic; only MinPaymentAmount and MaxPaymentAmount are numeric.
 */
using System;
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    /// <summary>
    /// Unlike the other list wrappers, it does not derive from BaseModel, so it carries no result
    /// or locale codes.
    /// </summary>
    public class Invoices
    {
        private List<Invoice> _invoices = new List<Invoice>();
        public List<Invoice> InvoiceList
        {
            get
            {
                return _invoices;
            }
            set
            {
                _invoices = value;
            }
        }
    }

    public class Invoice : BaseModel
    {

        /// <summary>
        /// Declared here because BaseModel has no Id.
        /// </summary>
        public long Id { get; set; }

        public string TotalBalance { get; set; }

        public string InvoiceNumber { get; set; }

        public int DocSize { get; set; }

        public byte[] DocData { get; set; }

        public string DocType { get; set; }

        public DateTime? InvoiceDate { get; set; }

        public DateTime? InvoiceDueDate { get; set; }

        public string InvoiceAmount { get; set; }

        public string InvoiceDiscountedAmount { get; set; }

        public string AmountDue { get; set; }

        public string OverdueAmount { get; set; }

        public string TransactionTotal { get; set; }

        public string RecentPayments { get; set; }

        public string PaymentMethod { get; set; }

        public string PaymentMethodDesc { get; set; }

        public string BillCycleDesc { get; set; }

        public string TotalCustomerOffering { get; set; }

        public string PricePlan { get; set; }
        public DateTime? LastPayDate { get; set; }

        public string LastPayAmount { get; set; }

        public DateTime? NextReadDate { get; set; }

        public string PartyCode { get; set; }

        public string TooltipText { get; set; }

        /// <summary>
        /// Nullable decimals, so an unset limit is null, distinct from a limit of 0.
        /// </summary>
        public decimal? MinPaymentAmount { get; set; }
        public decimal? MaxPaymentAmount { get; set; }
    }
}
