/*
 * Models the reply to a remaining-items query: a status envelope in RemainItemsResponse and
 * invoice, customer, payment and refund details in RemainItemsResponseData. Each string or
 * nullable number that has a backing field sits behind a setter that swaps null for an empty
 * string or 0, and those fields start at the same values, so reads never return null for them.
 * Members without a backing field, such as ResponseData, the lists, the gift-card details and the
 * Remaining amounts, have no guard and can be null, so callers should check them before use.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    /// <summary>
    /// Envelope for the reply; because Status, StatusCode and Message can never hold null, calling
    /// StatusCode.Trim() on a new instance returns "" instead of throwing.
    /// </summary>
    public class RemainItemsResponse
    {
        #region "Public Property"
        /// <summary>
        /// The field initializer runs before any constructor, so Status reads "" on a new response
        /// even if no setter is ever called.
        /// </summary>
        private string _Status = string.Empty;

        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                {
                    _Status = string.Empty;
                }
                else
                {
                    _Status = value;
                }
            }
        }

        private string _StatusCode = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                }
                else
                {
                    _StatusCode = value;
                }
            }
        }

        private string _Message = string.Empty;

        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                {
                    _Message = string.Empty;
                }
                else
                {
                    _Message = value;
                }
            }
        }

        /// <summary>
        /// No guard here: a fresh RemainItemsResponse has ResponseData null, so read it only after
        /// a null check.
        /// </summary>
        public RemainItemsResponseData ResponseData { get; set; }

        /// <summary>
        /// Both flags are auto-properties and read false when the sender leaves them out.
        /// </summary>
        public bool IsUserVerfied { get; set; }

        public bool IsRefundAllow
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Per-invoice details for the remaining items: amounts, customer contact, tender, location,
    /// line items and refund state.
    /// </summary>
    public class RemainItemsResponseData
    {
        #region "Public Property"
        public int Id { get; set; }
        /// <summary>
        /// Starting at 0 rather than null lets TaxPercentage.Value be read straight after
        /// construction without an InvalidOperationException.
        /// </summary>
        private double? _TaxPercentage = 0;

        public double? TaxPercentage
        {
            get { return _TaxPercentage; }
            // A null assignment does not clear the value to null but resets it to 0, so HasValue
            // stays true.
            set
            {
                if (value == null)
                {
                    _TaxPercentage = 0;
                }
                else
                {
                    _TaxPercentage = value;
                }
            }
        }

        private double? _TaxAmount = 0;

        public double? TaxAmount
        {
            get { return _TaxAmount; }
            set
            {
                if (value == null)
                {
                    _TaxAmount = 0;
                }
                else
                {
                    _TaxAmount = value;
                }
            }
        }

        /// <summary>
        /// From here each string property follows one rule, null in and empty string out; for
        /// example MerchantId = null leaves MerchantId.Length at 0.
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
                }
                else
                {
                    _MerchantId = value;
                }
            }
        }

        private string _CustomerFirstName = string.Empty;

        public string CustomerFirstName
        {
            get { return _CustomerFirstName; }
            set
            {
                if (value == null)
                {
                    _CustomerFirstName = string.Empty;
                }
                else
                {
                    _CustomerFirstName = value;
                }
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
                }
                else
                {
                    _CustomerLastName = value;
                }
            }
        }

        /// <summary>
        /// Customer contact values are stored as given with no format check; only null is replaced.
        /// </summary>
        private string _CustomerMobileNumber = string.Empty;

        public string CustomerMobileNumber
        {
            get { return _CustomerMobileNumber; }
            set
            {
                if (value == null)
                {
                    _CustomerMobileNumber = string.Empty;
                }
                else
                {
                    _CustomerMobileNumber = value;
                }
            }
        }

        private string _CustomerEmailId = string.Empty;

        public string CustomerEmailId
        {
            get { return _CustomerEmailId; }
            set
            {
                if (value == null)
                {
                    _CustomerEmailId = string.Empty;
                }
                else
                {
                    _CustomerEmailId = value;
                }
            }
        }

        /// <summary>
        /// SendVia is free text here; no list of allowed values is checked, and null is stored as
        /// empty.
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
                }
                else
                {
                    _SendVia = value;
                }
            }
        }

        /// <summary>
        /// TotalAmount and SubTotalAmount are double?, but Discount further down is decimal?, so
        /// combining them requires an explicit cast.
        /// </summary>
        private double? _TotalAmount = 0;

        public double? TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                if (value == null)
                {
                    _TotalAmount = 0;
                }
                else
                {
                    _TotalAmount = value;
                }
            }
        }

        private double? _SubTotalAmount = 0;

        public double? SubTotalAmount
        {
            get { return _SubTotalAmount; }
            set
            {
                if (value == null)
                {
                    _SubTotalAmount = 0;
                }
                else
                {
                    _SubTotalAmount = value;
                }
            }
        }

        /// <summary>
        /// InvoiceNumber is text, so leading zeros or letters survive unchanged; null becomes
        /// empty.
        /// </summary>
        private string _InvoiceNumber = string.Empty;

        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set
            {
                if (value == null)
                {
                    _InvoiceNumber = string.Empty;
                }
                else
                {
                    _InvoiceNumber = value;
                }
            }
        }

        /// <summary>
        /// PaymentStatus is a string with no fixed set of values checked here; null is stored as
        /// empty.
        /// </summary>
        private string _PaymentStatus = string.Empty;

        public string PaymentStatus
        {
            get { return _PaymentStatus; }
            set
            {
                if (value == null)
                {
                    _PaymentStatus = string.Empty;
                }
                else
                {
                    _PaymentStatus = value;
                }
            }
        }

        /// <summary>
        /// An int? that, like the amounts, can never read back as null: it starts at 0 and a null
        /// assignment stores 0.
        /// </summary>
        private int? _UserId = 0;

        public int? UserId
        {
            get { return _UserId; }
            set
            {
                if (value == null)
                {
                    _UserId = 0;
                }
                else
                {
                    _UserId = value;
                }
            }
        }

        /// <summary>
        /// Issue and due dates are strings, so no parsing or date check happens here; assigning
        /// null stores an empty string, not a default date.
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
                }
                else
                {
                    _IssueDate = value;
                }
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
                }
                else
                {
                    _DueDate = value;
                }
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
                }
                else
                {
                    _CompanyName = value;
                }
            }
        }
        
        /// <summary>
        /// CountryCode and M_Language below are stored as given under the same null-to-empty rule.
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
                }
                else
                {
                    _CountryCode = value;
                }
            }
        }
        private string _M_Language = string.Empty;

        public string M_Language
        {
            get
            {
                return _M_Language;
            }
            set
            {
                if (value == null)
                {
                    _M_Language = string.Empty;
                }
                else
                {
                    _M_Language = value;
                }
            }
        }
        /// <summary>
        /// TenderType and PaymentMode are separate strings; nothing here keeps them consistent with
        /// each other.
        /// </summary>
        private string _TenderType = string.Empty;

        public string TenderType
        {
            get
            {
                return _TenderType;
            }
            set
            {
                if (value == null)
                {
                    _TenderType = string.Empty;
                }
                else
                {
                    _TenderType = value;
                }
            }
        }

        private string _PaymentMode = string.Empty;

        public string PaymentMode
        {
            get
            {
                return _PaymentMode;
            }
            set
            {
                if (value == null)
                {
                    _PaymentMode = string.Empty;
                }
                else
                {
                    _PaymentMode = value;
                }
            }
        }
        /// <summary>
        /// TipAmount follows the amount rule of null becoming 0, so adding TipAmount.Value to
        /// TotalAmount.Value never meets a null.
        /// </summary>
        private double? _TipAmount = 0;

        public double? TipAmount
        {
            get { return _TipAmount; }
            set
            {
                if (value == null)
                {
                    _TipAmount = 0;
                }
                else
                {
                    _TipAmount = value;
                }
            }
        }

        /// <summary>
        /// ReceiptNumber is kept apart from InvoiceNumber and follows the same null rule.
        /// </summary>
        private string _ReceiptNumber = string.Empty;

        public string ReceiptNumber
        {
            get { return _ReceiptNumber; }
            set
            {
                if (value == null)
                {
                    _ReceiptNumber = string.Empty;
                }
                else
                {
                    _ReceiptNumber = value;
                }
            }
        }

        /// <summary>
        /// Coordinates are strings rather than numbers, so they need parsing before any numeric
        /// use; null is stored as empty.
        /// </summary>
        private string _Latitude = string.Empty;

        public string Latitude
        {
            get
            {
                return _Latitude;
            }
            set
            {
                if (value == null)
                {
                    _Latitude = string.Empty;
                }
                else
                {
                    _Latitude = value;
                }
            }
        }

        private string _Longitude = string.Empty;

        public string Longitude
        {
            get
            {
                return _Longitude;
            }
            set
            {
                if (value == null)
                {
                    _Longitude = string.Empty;
                }
                else
                {
                    _Longitude = value;
                }
            }
        }
        /// <summary>
        /// AmountTender follows the 0 fallback; for example assigning null and then reading it
        /// gives 0.
        /// </summary>
        private double? _AmountTender = 0;

        public double? AmountTender
        {
            get { return _AmountTender; }
            set
            {
                if (value == null)
                {
                    _AmountTender = 0;
                }
                else
                {
                    _AmountTender = value;
                }
            }
        }

        /// <summary>
        /// AmountChanges is not computed from AmountTender or TotalAmount here; it only holds what
        /// is assigned, with null stored as 0.
        /// </summary>
        private double? _AmountChanges = 0;

        public double? AmountChanges
        {
            get
            {
                return _AmountChanges;
            }
            set
            {
                if (value == null)
                {
                    _AmountChanges = 0;
                }
                else
                {
                    _AmountChanges = value;
                }
            }
        }

        /// <summary>
        /// Unguarded and never created here, so Items is null until a list is assigned; add to it
        /// only after that.
        /// </summary>
        public List<Items> Items { get; set; }

        private string _Parent_InvoiceNumber = string.Empty;
        /// <summary>
        /// Same null-to-empty rule as InvoiceNumber, so a null here reads back as "".
        /// </summary>
        public string Parent_InvoiceNumber
        {
            get
            {
                return _Parent_InvoiceNumber;
            }
            set
            {
                if (value == null)
                {
                    _Parent_InvoiceNumber = string.Empty;
                }
                else
                {
                    _Parent_InvoiceNumber = value;
                }
            }
        }

        private bool _IsRefundedTip;

        public bool IsRefundedTip
        {
            get
            {
                return _IsRefundedTip;
            }
            // Any bool is stored unchanged; the false branch and the else branch end in the same
            // state.
            set
            {
                if (value == false)
                {
                    _IsRefundedTip = false;
                }
                else
                {
                    _IsRefundedTip = value;
                }
            }
        }

        /// <summary>
        /// Reason text is stored as given; a null becomes empty, so an absent reason and an empty
        /// one read the same.
        /// </summary>
        private string _Reason = string.Empty;
        public string Reason
        {
            get
            {
                return _Reason;
            }
            set
            {
                if (value == null)
                {
                    _Reason = string.Empty;
                }
                else
                {
                    _Reason = value;
                }
            }
        }

        /// <summary>
        /// A string, not an int, so the identifier text is kept as sent; null becomes empty.
        /// </summary>
        private string _RefundedItemId = string.Empty;
        public string RefundedItemId
        {
            get
            {
                return _RefundedItemId;
            }
            set
            {
                if (value == null)
                {
                    _RefundedItemId = string.Empty;
                }
                else
                {
                    _RefundedItemId = value;
                }
            }
        }

        private string _IssueTime = string.Empty;

        /// <summary>
        /// Kept apart from IssueDate as its own string; no time parsing happens here.
        /// </summary>
        public string IssueTime
        {
            get { return _IssueTime; }
            set
            {
                if (value == null)
                {
                    _IssueTime = string.Empty;
                }
                else
                {
                    _IssueTime = value;
                }
            }
        }

        /// <summary>
        /// RemainingDiscount and RemainingTaxAmount have no backing field or guard, so unlike
        /// Discount they may be null; use GetValueOrDefault() before arithmetic.
        /// </summary>
        public decimal? RemainingDiscount { get; set; }

        public decimal? RemainingTaxAmount { get; set; }

        /// <summary>
        /// Guarded like the double amounts but held as decimal?, so a null assignment reads back as
        /// 0m.
        /// </summary>
        private decimal? _Discount = 0;
        public decimal? Discount
        {
            get { return _Discount; }
            set
            {
                if (value == null)
                {
                    _Discount = 0;
                }
                else
                {
                    _Discount = value;
                }
            }
        }

        /// <summary>
        /// TotalRefundAmount is double? with the 0 fallback, so subtracting it from
        /// TotalAmount.Value never meets a null.
        /// </summary>
        private double? _TotalRefundAmount = 0;

        public double? TotalRefundAmount
        {
            get { return _TotalRefundAmount; }
            set
            {
                if (value == null)
                {
                    _TotalRefundAmount = 0;
                }
                else
                {
                    _TotalRefundAmount = value;
                }
            }
        }

        /// <summary>
        /// OrderDiscounts, RemainingItemODAmount and PaymentDetails are plain auto-properties, so
        /// each can be null and the lists are not created here.
        /// </summary>
        public List<OrderDiscount> OrderDiscounts { get; set; }
        public decimal? RemainingItemODAmount { get; set; }
        public List<PaymentDetail> PaymentDetails { get; set; }

        /// <summary>
        /// Null unless the sender supplies gift-card sale details.
        /// </summary>
        public GiftCardSaleDetailsResponse GiftCardSaleDetails { get; set; }

        /// <summary>
        /// A nullable bool with three states, true, false or null when unset; RefundType below is a
        /// plain string that may also be null.
        /// </summary>
        public bool? IsRefundByAmount { get; set; }
        public string RefundType { get; set; }
        #endregion
    }
}
