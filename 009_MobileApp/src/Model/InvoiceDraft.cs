/*
 * Data shapes for invoices and draft-invoice replies, with no methods beyond property accessors.
 * InvoiceDetailCls holds a full invoice with typed DateTime and numeric fields, and sets defaults
 * at construction. InvoiceDraftResponse and InvoiceCancelOrEndResponse wrap a status trio around a
 * single DraftResponse or EndSeriesResponse. InvoiceDetailResponseData is a reply view in which
 * dates are strings and amounts are nullable doubles whose setters turn null into 0.
 */
using MobileApp.Utility;
using System;

namespace MobileApp.Model
{
    /// <summary>
    /// Defaults are mixed. The double amounts start at 0, MerchantId and SendVia start as empty
    /// strings, and IsDeleted, IsTransactionFailed and IsVerifoneInvoice start false, while the
    /// customer, invoice and card strings start as null. Nothing here ties TotalAmount to
    /// SubTotalAmount, TaxAmount or TipAmount.
    /// </summary>
    public class InvoiceDetailCls
    {
        public int Id { get; set; }
        public double? TaxPercentage { get; set; } = 0;
        public double? TaxAmount { get; set; } = 0;
        public string MerchantId { get; set; } = string.Empty;
        public string CustomerFirstName { get; set; }
        public string CustomerLastName { get; set; }
        public string CustomerMobileNumber { get; set; }
        public string CustomerEmailId { get; set; }
        public string SendVia { get; set; } = string.Empty;
        public double? TotalAmount { get; set; } = 0;
        public double? SubTotalAmount { get; set; } = 0;
        public string InvoiceNumber { get; set; }
        public string PaymentStatus { get; set; }
        public int? UserId { get; set; }
        /// <summary>
        /// Each new instance reads DateTime.UtcNow once per property, so IssueDate and DueDate both
        /// hold the creation time in UTC until reassigned, and may differ by a few ticks.
        /// CreatedDate, by contrast, starts as null.
        /// </summary>
        public DateTime? IssueDate { get; set; } = DateTime.UtcNow;
        public DateTime? DueDate { get; set; } = DateTime.UtcNow;
        public string CompanyName { get; set; }
        public string CountryCode { get; set; }
        public string M_Language { get; set; }
        public string TenderType { get; set; }
        public string PaymentMode { get; set; }
        public double? TipAmount { get; set; } = 0;
        public string RecieptNumber { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public double? AmountTender { get; set; } = 0;
        public double? AmountChanges { get; set; } = 0;
        public bool IsRefundedTip { get; set; }
        public string Parent_InvoiceNumber { get; set; }
        public string Reason { get; set; }
        public string RefundedItemId { get; set; }
        public bool IsRefundable { get; set; }
        public bool IsRecurringPayment { get; set; }
        public string CardNumber { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool IsDeleted { get; set; } = false;
        public string ImagePath { get; set; }
        public string TransactionId { get; set; }
        public bool IsTransactionFailed { get; set; } = false;
        public bool IsSubUser { get; set; }
        /// <summary>
        /// Discount and PaidAmount are decimal? while the other amounts are double?, so mixing them
        /// in arithmetic needs an explicit cast. Both start as null rather than 0.
        /// </summary>
        public decimal? Discount { get; set; }
        public decimal? PaidAmount { get; set; }
        public bool IsVerifoneInvoice { get; set; } = false;
        public string RFNNumber { get; set; }
        /// <summary>
        /// TotalAmountPaid is a bool flag, not an amount, and it starts false.
        /// </summary>
        public bool TotalAmountPaid { get; set; }
        public bool IsSplitPayment { get; set; }
    }
    #region InvoiceDraftResponseTOSendAsAPI
    /// <summary>
    /// Status, StatusCode and Message are plain auto-properties here, so unlike the guarded reply
    /// classes they can be null. ResponseData is null until assigned.
    /// </summary>
    public class InvoiceDraftResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public DraftResponse ResponseData { get; set; }
    }
    /// <summary>
    /// Same shape as InvoiceDraftResponse, but its ResponseData is an EndSeriesResponse.
    /// </summary>
    public class InvoiceCancelOrEndResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public EndSeriesResponse ResponseData { get; set; }
    }
    /// <summary>
    /// The numeric fields start at 0, and their setters turn null into 0, so TaxPercentage,
    /// TaxAmount, TotalAmount, SubTotalAmount and PaidAmount never read as null. For example,
    /// assigning null to TotalAmount and then reading it gives 0.
    /// </summary>
    public class InvoiceDetailResponseData
    {
        private double? _TaxPercentage = new double?(0);
        private double? _TaxAmount = new double?(0);
        private string _MerchantId = string.Empty;
        private string _SendVia = string.Empty;
        private double? _TotalAmount = new double?(0);
        private double? _PaidAmount = new double?(0);
        private double? _SubTotalAmount = new double?(0);
        /// <summary>
        /// Unlike the fields above, these backing members are private auto-properties with no
        /// initializer. Each matching public getter therefore returns null until its setter has run
        /// once; after that, assigning null stores an empty string.
        /// </summary>
        private string _InvoiceNumber { get; set; }
        private string _Parent_InvoiceNumber { get; set; }
        private string _PaymentStatus { get; set; }
        /// <summary>
        /// Dates are kept as strings, so no parsing or format check happens here. Whatever text a
        /// caller sets is returned unchanged.
        /// </summary>
        private string _IssueDate { get; set; }
        private string _CreatedDate { get; set; }
        private string _InvoiceCanceledDate { get; set; }
        private string _DueDate { get; set; }
        private string _Language { get; set; }
        private string _CustomerEmail { get; set; }
        private string _CustomerPhoneNumber { get; set; }
        private string _Name { get; set; }
        private string _Reason { get; set; }
        public double? TaxPercentage
        {
            get { return _TaxPercentage; }
            set
            {
                // new double?(0) is a nullable holding 0, so a null input is stored as 0 and never
                // as null. TaxAmount, TotalAmount, SubTotalAmount and PaidAmount use the same
                // rule.
                if (value == null)
                    _TaxPercentage = new double?(0);
                else
                    _TaxPercentage = value;
            }
        }
        public double? TaxAmount
        {
            get { return _TaxAmount; }
            set
            {
                if (value == null)
                    _TaxAmount = new double?(0);
                else
                    _TaxAmount = value;
            }
        }
        public string MerchantId
        {
            get { return _MerchantId; }
            set
            {
                if (value == null)
                    _MerchantId = string.Empty;
                else
                    _MerchantId = value;
            }
        }
        public string SendVia
        {
            get { return _SendVia; }
            set
            {
                if (value == null)
                    _SendVia = string.Empty;
                else
                    _SendVia = value;
            }
        }
        public double? TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                if (value == null)
                    _TotalAmount = new double?(0);
                else
                    _TotalAmount = value;
            }
        }
        public double? SubTotalAmount
        {
            get { return _SubTotalAmount; }
            set
            {
                if (value == null)
                    _SubTotalAmount = new double?(0);
                else
                    _SubTotalAmount = value;
            }
        }
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set
            {
                if (value == null)
                    _InvoiceNumber = string.Empty;
                else
                    _InvoiceNumber = value;
            }
        }
        public string Parent_InvoiceNumber
        {
            get { return _Parent_InvoiceNumber; }
            set
            {
                if (value == null)
                    _Parent_InvoiceNumber = string.Empty;
                else
                    _Parent_InvoiceNumber = value;
            }
        }
        public string PaymentStatus
        {
            get { return _PaymentStatus; }
            set
            {
                if (value == null)
                    _PaymentStatus = string.Empty;
                else
                    _PaymentStatus = value;
            }
        }
        public string IssueDate
        {
            get { return _IssueDate; }
            set
            {
                if (value == null)
                    _IssueDate = string.Empty;
                else
                    _IssueDate = value;
            }
        }
        public string CreatedDate
        {
            get { return _CreatedDate; }
            set
            {
                if (value == null)
                    _CreatedDate = string.Empty;
                else
                    _CreatedDate = value;
            }
        }
        public string InvoiceCanceledDate
        {
            get { return _InvoiceCanceledDate; }
            set
            {
                if (value == null)
                    _InvoiceCanceledDate = string.Empty;
                else
                    _InvoiceCanceledDate = value;
            }
        }
        public string DueDate
        {
            get { return _DueDate; }
            set
            {
                if (value == null)
                    _DueDate = string.Empty;
                else
                    _DueDate = value;
            }
        }
        public string Language
        {
            get { return _Language; }
            set
            {
                if (value == null)
                    _Language = string.Empty;
                else
                    _Language = value;
            }
        }
        public string CustomerEmail
        {
            get { return _CustomerEmail; }
            set
            {
                if (value == null)
                    _CustomerEmail = string.Empty;
                else
                    _CustomerEmail = value;
            }
        }
        public string CustomerPhoneNumber
        {
            get { return _CustomerPhoneNumber; }
            set
            {
                if (value == null)
                    _CustomerPhoneNumber = string.Empty;
                else
                    _CustomerPhoneNumber = value;
            }
        }
        public string Name
        {
            get { return _Name; }
            set
            {
                if (value == null)
                    _Name = string.Empty;
                else
                    _Name = value;
            }
        }
        public string Reason
        {
            get { return _Reason; }
            set
            {
                if (value == null)
                    _Reason = string.Empty;
                else
                    _Reason = value;
            }
        }
        /// <summary>
        /// These flags have no guard and are all false by default. Nothing here ties EndSeries to
        /// IsRecurring or IsInvoiceParentRecurring.
        /// </summary>
        public bool IsDraft { get; set; }
        public bool IsRecurring { get; set; }
        public bool IsInvoiceParentRecurring { get; set; }
        public bool EndSeries { get; set; }
        /// <summary>
        /// They start as empty strings but have plain setters, so they can still be set to null.
        /// </summary>
        public string WhatsappCountryCode { get; set; } = "";
        public string WhatsappNumber { get; set; } = "";
        /// <summary>
        /// Its backing field is declared with the other amounts near the top of the class, and it
        /// follows the same null-to-0 rule. This is a double?, while InvoiceDetailCls.PaidAmount is
        /// a decimal?.
        /// </summary>
        public double? PaidAmount
        {
            get { return _PaidAmount; }
            set
            {
                if (value == null)
                    _PaidAmount = new double?(0);
                else
                    _PaidAmount = value;
            }
        }
    }
    #endregion
}
