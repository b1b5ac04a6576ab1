/*
 * Holds the invoice detail returned in InvoiceResponse.ResponseData: totals, tax, tip, discounts,
 * customer and merchant data, item, payment and refund lists, and recurrence, reminder and
 * payment-method settings. Most scalar strings and nullable numbers use a backing field and a
 * setter that replaces null with string.Empty or 0, so reading them never gives null. The
 * collection, object and remaining auto-properties keep null when unset. No member computes or
 * cross-checks another, so every total, flag and count is whatever the caller or deserializer
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class InvoiceInfoResponse
    {
        /// <summary>
        /// Backing field for PaidAmount, declared away from its property; as a plain double it
        /// starts at 0.
        /// </summary>
        private double _PaidAmount;
        /// <summary>
        /// The List and object properties are auto-properties with no default, so they stay null
        /// until assigned; check for null before enumerating or dereferencing them.
        /// </summary>
        public System.Collections.Generic.List<OrderDiscount> OrderDiscounts { get; set; }
        public System.Collections.Generic.List<InvoiceDetailAttachments> invoiceDetailAttachments { get; set; }
        public MerchantInfo MerchantInfo { get; set; }
        public CustomerInformation CustomerInfo { get; set; }
        public System.Collections.Generic.List<Items> Items { get; set; }
        public System.Collections.Generic.List<SplitItemsDiscount> splitItemsDiscounts { get; set; }
        public System.Collections.Generic.List<PaymentDetail> PaymentDetails { get; set; }
        public int Id { get; set; }
        public string InvoiceTitle { get; set; }
        public int Parent_UserId { get; set; }
        public string InvoiceMessage { get; set; }
        public string ReviewShortedUrl { get; set; }
        public string FilePathUrl { get; set; }
        public string LoggedInUserName { get; set; }
        public string MerchantCurrentDateTime { get; set; }

         public string MerchantCateGoryCode { get; set; }
        /// <summary>
        /// Starts at 0 instead of null, so a fresh instance already reports a tax percentage of 0
        /// and HasValue is true.
        /// </summary>
        private System.Nullable<double> _TaxPercentage = 0;
        public System.Nullable<double> TaxPercentage
        {
            get { return _TaxPercentage; }
            set
            {
                // A null assignment is turned back into 0, so the getter never returns null; for
                // example, assigning null leaves 0 and assigning 7.5 stores 7.5.
                if (value == null)
                {
                    _TaxPercentage = 0;
                    return;
                }
                _TaxPercentage = value;
            }
        }
        /// <summary>
        /// Same null-to-zero rule as TaxPercentage; the two are stored separately and neither is
        /// derived from the other or from SubTotalAmount.
        /// </summary>
        private System.Nullable<double> _TaxAmount = 0;
        public System.Nullable<double> TaxAmount
        {
            get { return _TaxAmount; }
            set
            {
                if (value == null)
                {
                    _TaxAmount = 0;
                    return;
                }
                _TaxAmount = value;
            }
        }
        /// <summary>
        /// String properties built this way start as string.Empty and turn an assigned null into
        /// string.Empty, so code can call string methods on them without a null check.
        /// </summary>
        private string _MerchantId = string.Empty;
        public string MerchantId
        {
            get { return _MerchantId; }
            set
            {
                if (value == null)
                {
                    _MerchantId = string.Empty;
                    return;
                }
                _MerchantId = value;
            }
        }
        /// <summary>
        /// CustomerFirstName and CustomerLastName are kept apart from the CustomerInfo object,
        /// which may be null while these still read as empty strings.
        /// </summary>
        private string _CustomerFirstName = string.Empty;
        public string CustomerFirstName
        {
            get { return _CustomerFirstName; }
            set
            {
                if (value == null)
                {
                    _CustomerFirstName = string.Empty;
                    return;
                }
                _CustomerFirstName = value;
            }
        }
        private string _CustomerLastName = string.Empty;
        public string CustomerLastName
        {
            get { return _CustomerLastName; }
            set
            {
                if (value == null)
                {
                    _CustomerLastName = string.Empty;
                    return;
                }
                _CustomerLastName = value;
            }
        }

        private string _FileSize = string.Empty;
        public string FileSize
        {
            get { return _FileSize; }
            set
            {
                if (value == null)
                {
                    _FileSize = string.Empty;
                    return;
                }
                _FileSize = value;
            }
        }
        private string _MobileNumber = string.Empty;
        public string MobileNumber
        {
            get { return _MobileNumber; }
            set
            {
                if (value == null)
                {
                    _MobileNumber = string.Empty;
                    return;
                }
                _MobileNumber = value;
            }
        }
        /// <summary>
        /// Assigning null to CustomerEmailId stores string.Empty; the text is not checked for
        /// format.
        /// </summary>
        private string _CustomerEmailId = string.Empty;
        public string CustomerEmailId
        {
            get { return _CustomerEmailId; }
            set
            {
                if (value == null)
                {
                    _CustomerEmailId = string.Empty;
                    return;
                }
                _CustomerEmailId = value;
            }
        }
        /// <summary>
        /// SendVia here never reads as null, whereas InvoiceDetailsRequest.SendVia is a plain
        /// property that can.
        /// </summary>
        private string _SendVia = string.Empty;
        public string SendVia
        {
            get { return _SendVia; }
            set
            {
                if (value == null)
                {
                    _SendVia = string.Empty;
                    return;
                }
                _SendVia = value;
            }
        }
        public bool Is3dSecure { get; set; }
        public bool IsSpanishLanguage { get; set; }
        /// <summary>
        /// TotalAmount is not recalculated from its parts; for example, setting SubTotalAmount to
        /// 100 and TaxAmount to 7 leaves TotalAmount at whatever was last assigned, or 0.
        /// </summary>
        private System.Nullable<double> _TotalAmount = 0;
        public System.Nullable<double> TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                if (value == null)
                {
                    _TotalAmount = 0;
                    return;
                }
                _TotalAmount = value;
            }
        }
        /// <summary>
        /// SubTotalAmount turns null into 0 like the other amounts, so a missing subtotal cannot be
        /// told apart from a real zero.
        /// </summary>
        private System.Nullable<double> _SubTotalAmount = 0;
        public System.Nullable<double> SubTotalAmount
        {
            get { return _SubTotalAmount; }
            set
            {
                if (value == null)
                {
                    _SubTotalAmount = 0;
                    return;
                }
                _SubTotalAmount = value;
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
        private string _PaymentStatus = string.Empty;
        public string PaymentStatus
        {
            get { return _PaymentStatus; }
            set
            {
                if (value == null)
                {
                    _PaymentStatus = string.Empty;
                    return;
                }
                _PaymentStatus = value;
            }
        }
        /// <summary>
        /// UserId is an int? that starts at 0 and turns null into 0, so HasValue is always true.
        /// </summary>
        private System.Nullable<int> _UserId = 0;
        public System.Nullable<int> UserId
        {
            get { return _UserId; }
            set
            {
                if (value == null)
                {
                    _UserId = 0;
                    return;
                }
                _UserId = value;
            }
        }
        /// <summary>
        /// IssueDate and DueDate are stored as raw strings and never parsed, so any text, including
        /// an empty string, is kept as given.
        /// </summary>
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
        private string _DueDate = string.Empty;
        public string DueDate
        {
            get { return _DueDate; }
            set
            {
                if (value == null)
                {
                    _DueDate = string.Empty;
                    return;
                }
                _DueDate = value;
            }
        }
        private string _CompanyName = string.Empty;
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                if (value == null)
                {
                    _CompanyName = string.Empty;
                    return;
                }
                _CompanyName = value;
            }
        }

        /// <summary>
        /// CountryCode is stored apart from CountryCodeKeyValue, which is a plain property and can
        /// be null.
        /// </summary>
        private string _CountryCode = string.Empty;
        public string CountryCode
        {
            get { return _CountryCode; }
            set
            {
                if (value == null)
                {
                    _CountryCode = string.Empty;
                    return;
                }
                _CountryCode = value;
            }
        }
        private string _Language = string.Empty;
        public string Language
        {
            get { return _Language; }
            set
            {
                if (value == null)
                {
                    _Language = string.Empty;
                    return;
                }
                _Language = value;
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
        /// TipAmount turns null into 0 and is not added into TotalAmount here.
        /// </summary>
        private System.Nullable<double> _TipAmount = 0;
        public System.Nullable<double> TipAmount
        {
            get { return _TipAmount; }
            set
            {
                if (value == null)
                {
                    _TipAmount = 0;
                    return;
                }
                _TipAmount = value;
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
        private string _Latitude = string.Empty;
        public string Latitude
        {
            get { return _Latitude; }
            set
            {
                if (value == null)
                {
                    _Latitude = string.Empty;
                    return;
                }
                _Latitude = value;
            }
        }
        private string _Longitude = string.Empty;
        public string Longitude
        {
            get { return _Longitude; }
            set
            {
                if (value == null)
                {
                    _Longitude = string.Empty;
                    return;
                }
                _Longitude = value;
            }
        }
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
        /// <summary>
        /// AmountTender and AmountChanges each turn null into 0; change is not computed from the
        /// tender and the total.
        /// </summary>
        private System.Nullable<double> _AmountTender = 0;
        public System.Nullable<double> AmountTender
        {
            get { return _AmountTender; }
            set
            {
                if (value == null)
                {
                    _AmountTender = 0;
                    return;
                }
                _AmountTender = value;
            }
        }
        private System.Nullable<double> _AmountChanges = 0;
        public System.Nullable<double> AmountChanges
        {
            get { return _AmountChanges; }
            set
            {
                if (value == null)
                {
                    _AmountChanges = 0;
                    return;
                }
                _AmountChanges = value;
            }
        }
        /// <summary>
        /// RefundedItemId is a single string, separate from the RefundedItemDetails list, and the
        /// two are not synchronized.
        /// </summary>
        private string _RefundedItemId = string.Empty;
        public string RefundedItemId
        {
            get { return _RefundedItemId; }
            set
            {
                if (value == null)
                {
                    _RefundedItemId = string.Empty;
                    return;
                }
                _RefundedItemId = value;
            }
        }
        private string _Parent_InvoiceNumber = string.Empty;
        public string Parent_InvoiceNumber
        {
            get { return _Parent_InvoiceNumber; }
            set
            {
                if (value == null)
                {
                    _Parent_InvoiceNumber = string.Empty;
                    return;
                }
                _Parent_InvoiceNumber = value;
            }
        }
        private string _Reason = string.Empty;
        public string Reason
        {
            get { return _Reason; }
            set
            {
                if (value == null)
                {
                    _Reason = string.Empty;
                    return;
                }
                _Reason = value;
            }
        }
        private string _ImagePath = string.Empty;
        public string ImagePath
        {
            get { return _ImagePath; }
            set
            {
                if (value == null)
                {
                    _ImagePath = string.Empty;
                    return;
                }
                _ImagePath = value;
            }
        }
        /// <summary>
        /// Discount turns null into 0; it has no enforced link to ActualDiscount,
        /// TotalItemDiscount, InvoiceDiscount or TotalDiscount.
        /// </summary>
        private System.Nullable<double> _Discount = 0;
        public System.Nullable<double> Discount
        {
            get { return _Discount; }
            set
            {
                if (value == null)
                {
                    _Discount = 0;
                    return;
                }
                _Discount = value;
            }
        }
        public bool IsRecurringPayment { get; set; }
        public bool IsInvoiceParentRecurring { get; set; }
        public bool IsSubUser { get; set; }
        private string _CreatedBy = string.Empty;
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set
            {
                if (value == null)
                {
                    _CreatedBy = string.Empty;
                    return;
                }
                _CreatedBy = value;
            }
        }
        public bool IsACH { get; set; }
        public bool IsCardTransaction { get; set; }

        public bool IsApplePay { get; set; }

        public bool IsGooglePay { get; set; }
        public bool IsSamsungPay { get; set; }
        public bool IsWalletPay { get; set; }
        public bool IsGiftCardPay { get; set; }
        public bool ISRefundedTip { get; set; }
        /// <summary>
        /// InvoiceCanceledDate and IsInvoiceCanceled are set independently, so a date can be
        /// present while the flag is false, or the reverse.
        /// </summary>
        private string _InvoiceCanceledDate = string.Empty;
        public string InvoiceCanceledDate
        {
            get { return _InvoiceCanceledDate; }
            set
            {
                if (value == null)
                {
                    _InvoiceCanceledDate = string.Empty;
                    return;
                }
                _InvoiceCanceledDate = value;
            }
        }
        public bool IsInvoiceCanceled { get; set; }

        public bool IsDiscountApply { get; set; }
        /// <summary>
        /// ActualDiscount is a plain double, so it defaults to 0 and cannot hold null, unlike the
        /// nullable Discount above.
        /// </summary>
        public double ActualDiscount { get; set; }
        private string _AuthCode = string.Empty;
        public string AuthCode
        {
            get { return _AuthCode; }
            set
            {
                if (value == null)
                {
                    _AuthCode = string.Empty;
                    return;
                }
                _AuthCode = value;
            }
        }
        public bool IsVerifoneInvoice { get; set; }
        public bool IsShippingAddress { get; set; }
        public bool IsReceiptLogoFlagEnable { get; set; }
        public bool IsReviewGenerationEnable { get; set; }
        /// <summary>
        /// TotalDiscount is not computed as TotalItemDiscount plus InvoiceDiscount; each of the
        /// three holds only what was assigned.
        /// </summary>
        public double TotalItemDiscount { get; set; }
        public double InvoiceDiscount { get; set; }
        public double TotalDiscount { get; set; }
        /// <summary>
        /// The element type comes from the DAL namespace rather than MobileApp.Model, so this list
        /// ties the model to that namespace.
        /// </summary>
        public System.Collections.Generic.List<DAL.RefundedItemDetails> RefundedItemDetails { get; set; }
        /// <summary>
        /// The zero branch and the general branch both end by storing the incoming value. A
        /// negative zero compares equal to 0 and is stored as positive 0, and NaN fails the
        /// comparison and is stored as NaN.
        /// </summary>
        public double PaidAmount
        {
            get { return _PaidAmount; }
            set
            {
                if (value == 0)
                {
                    _PaidAmount = 0;
                    return;
                }
                _PaidAmount = value;
            }
        }
        /// <summary>
        /// Backing field for RemainingAmount; as a plain double it starts at 0.
        /// </summary>
        private double _RemainingAmount;
        /// <summary>
        /// RemainingAmount is not derived from TotalAmount minus PaidAmount; for example, a total
        /// of 50 and a paid amount of 20 leave it at its last assigned value, not 30.
        /// </summary>
        public double RemainingAmount
        {
            get { return _RemainingAmount; }
            set
            {
                if (value == 0)
                {
                    _RemainingAmount = 0;
                    return;
                }
                _RemainingAmount = value;
            }
        }
        /// <summary>
        /// TotalAmountPaid is an independent flag and is not set from RemainingAmount reaching 0.
        /// </summary>
        public bool TotalAmountPaid { get; set; }
        public string TransactionId { get; set; }
        public bool IsSplitPayment { get; set; }
        /// <summary>
        /// RecurringEndDate is a DateTime? here, so null means no end date was given; the request
        /// model carries the same value as a string.
        /// </summary>
        public System.Nullable<DateTime> RecurringEndDate { get; set; }
        /// <summary>
        /// IsRetail and ActualTotalAmount are plain nullable auto-properties, so unlike TotalAmount
        /// they can read as null.
        /// </summary>
        public System.Nullable<bool> IsRetail { get; set; }
        public System.Nullable<double> ActualTotalAmount { get; set; }
        public bool AllowCardOnFile { get; set; }
        public bool IsReminder { get; set; }
        public bool AllowTip { get; set; }
        public bool IsOptinRewardProgram { get; set; }
        public string AdditionalRecipients { get; set; }
        public bool IsDraft { get; set; }
        public bool IsAutoPayment { get; set; }
        public bool AllowAutomaticPayment { get; set; }
        /// <summary>
        /// Reminders, RecurringSchedule and the stored card and bank-account detail lists have no
        /// defaults and stay null when the reply omits them.
        /// </summary>
        public List<Reminders> Reminders { get; set; }
        public RecurringScheduleDetail RecurringSchedule { get; set; }
        public List<Cardonfileinfodetail> Cardonfileinfodetail { get; set; }
        public List<Achdetailsonfileinfodetails> Achdetailsonfileinfodetails { get; set; }
        /// <summary>
        /// AllowedPaymentMethod is an object here, while InvoiceDetailsRequest uses a string array
        /// under the same name.
        /// </summary>
        public AllowedPaymentMethodResponse AllowedPaymentMethod { get; set; }
        public string SendInvoice { get; set; }
        public int CustomerId { get; set; }
        public string NextInvoiceIssueDate { get; set; }
        public string NextInvoicePaymentStatus { get; set; }
        /// <summary>
        /// RemainingInvoiceCount and TotalInvoiceCount are separate ints, and nothing checks that
        /// the remaining count is no greater than the total.
        /// </summary>
        public int RemainingInvoiceCount { get; set; }
        public int TotalInvoiceCount { get; set; }
        public string CreateInvoiceFrom { get; set; }
        public string UpdateInvoiceFrom { get; set; }
        public string CountryCodeKeyValue { get; set; }
        public string WhatsappNumber { get; set; }
    }
}
