/*
 * Describes one row of a sale list: date and time as text, amount, invoice and receipt numbers,
 * tender and payment mode, card number, and flags for split, draft, refund and paid status. The
 * guarded string setters replace null with an empty string, and the Amount setter replaces null
 * with 0, so these read back non-null. The members from IsDraft onward are plain auto-properties,
 * so OpenOrderID, PaymentStatus and the three totals can be null.
 */
namespace MobileApp.Model
{
    public class CashSaleResponse
    {
        private string _IssueDate = string.Empty;
        public string IssueDate
        {
            get { return _IssueDate; }
            set
            {
                if (value == null)
                {
                    _IssueDate = string.Empty;
                    return;
                }
                _IssueDate = value;
            }
        }

        private string _IssueTime = string.Empty;
        public string IssueTime
        {
            get { return _IssueTime; }
            set
            {
                if (value == null)
                {
                    _IssueTime = string.Empty;
                    return;
                }
                _IssueTime = value;
            }
        }

        /// <summary>
        /// Amount has a nullable type, yet it starts at 0 and the setter turns null into 0, so
        /// Amount.HasValue stays true. For example, setting Amount = null and then reading it gives
        /// 0, not null.
        /// </summary>
        private double? _Amount = 0;
        public double? Amount
        {
            get { return _Amount; }
            set
            {
                if (value == null)
                {
                    _Amount = 0;
                    return;
                }
                _Amount = value;
            }
        }

        private string _InvoiceNumber = string.Empty;
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set
            {
                if (value == null)
                {
                    _InvoiceNumber = string.Empty;
                    return;
                }
                _InvoiceNumber = value;
            }
        }

        private string _ReceiptNumber = string.Empty;
        public string ReceiptNumber
        {
            get { return _ReceiptNumber; }
            set
            {
                if (value == null)
                {
                    _ReceiptNumber = string.Empty;
                    return;
                }
                _ReceiptNumber = value;
            }
        }

        private string _TenderType = string.Empty;
        public string TenderType
        {
            get { return _TenderType; }
            set
            {
                if (value == null)
                {
                    _TenderType = string.Empty;
                    return;
                }
                _TenderType = value;
            }
        }

        private string _PaymentMode = string.Empty;
        public string PaymentMode
        {
            get { return _PaymentMode; }
            set
            {
                if (value == null)
                {
                    _PaymentMode = string.Empty;
                    return;
                }
                _PaymentMode = value;
            }
        }

        /// <summary>
        /// TotalAmountPaid and IsSplitPayment are stored independently, and nothing here sets
        /// TotalAmountPaid from the paid totals.
        /// </summary>
        public bool TotalAmountPaid { get; set; }
        public bool IsSplitPayment { get; set; }

        private string _CardNumber = string.Empty;
        public string CardNumber
        {
            get { return _CardNumber; }
            set
            {
                if (value == null)
                {
                    _CardNumber = string.Empty;
                    return;
                }
                _CardNumber = value;
            }
        }

        public bool IsRefundable { get; set; }

        public bool IsDraft { get; set; }
        public string OpenOrderID { get; set; }
        public string PaymentStatus { get; set; }
        /// <summary>
        /// Unlike Amount, these totals keep null distinct from 0. An unsent TotalRefundPaidAmount
        /// reads as null, so sums over them need ?? 0 or similar.
        /// </summary>
        public double? TotalPaidAmount { get; set; }
        public double? TotalRefundPaidAmount { get; set; }
        public double? TotalVoidedPaidAmount { get; set; }
    }
}
