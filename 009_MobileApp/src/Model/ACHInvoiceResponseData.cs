/*
 * Holds plain data objects for ACH invoice and payment exchanges: an invoice response model, plus
 * merchant details, transaction data, request and response shapes. ACHInvoiceResponseData backs
 * most scalar properties with private fields. Their setters swap null for string.Empty or 0, and
 * their initializers start at the same values, so those getters never return null. Its lists,
 * nested objects and auto-properties stay null or zero until assigned. None of the classes calls
 * another or shares state. The check amount is double? in the response model, decimal in
 * ACHTransactionData and string in ACHRequest, so copying it between them needs a conversion each
 * time.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    /// <summary>
    /// Invoice and payment snapshot whose guarded properties read back as empty text or zero
    /// instead of null, while its list and object properties are left exactly as set. No member
    /// computes one amount from another: totals, paid figures and remaining figures are all stored
    /// as assigned.
    /// </summary>
    public class ACHInvoiceResponseData
    {
        /// <summary>
        /// Both branches store the incoming number, so Id holds whatever is assigned: 0 stays 0, 42
        /// stays 42, and negatives pass through unchecked.
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (value == 0)
                    _Id = 0;
                else
                    _Id = value;

            }
        }
        /// <summary>
        /// Null becomes 0, so TaxPercentage.HasValue is true at every read. Assigning null and
        /// reading back gives 0; assigning 8.25 gives 8.25. No range check is made, so values above
        /// 100 or below zero are kept.
        /// </summary>
        public double? TaxPercentage
        {
            get
            {
                return _TaxPercentage;
            }
            set
            {
                if (value == null)
                    _TaxPercentage = 0;
                else
                    _TaxPercentage = value;

            }
        }
        /// <summary>
        /// Same null-to-0 rule. The tax amount is stored as given and is not derived from
        /// TaxPercentage and SubTotalAmount.
        /// </summary>
        public double? TaxAmount
        {
            get
            {
                return _TaxAmount;
            }
            set
            {
                if (value == null)
                    _TaxAmount = 0;
                else
                    _TaxAmount = value;

            }
        }
        /// <summary>
        /// Null becomes string.Empty, so callers can test MerchantId.Length or compare it without a
        /// null check. Whitespace or any other text is kept as is.
        /// </summary>
        public string MerchantId
        {
            get
            {
                return _MerchantId;
            }
            set
            {
                if (value == null)
                    _MerchantId = string.Empty;
                else
                    _MerchantId = value;

            }
        }
        /// <summary>
        /// The customer name, phone and email setters share the null-to-empty rule. No trimming or
        /// format checking happens, so an email without an at sign is stored unchanged.
        /// </summary>
        public string CustomerFirstName
        {
            get
            {
                return _CustomerFirstName;
            }
            set
            {
                if (value == null)
                    _CustomerFirstName = string.Empty;
                else
                    _CustomerFirstName = value;

            }
        }
        public string CustomerLastName
        {
            get
            {
                return _CustomerLastName;
            }
            set
            {
                if (value == null)
                    _CustomerLastName = string.Empty;
                else
                    _CustomerLastName = value;

            }
        }
        /// <summary>
        /// The mobile number is text, so leading zeros and a plus sign survive; it is never parsed
        /// to a number.
        /// </summary>
        public string CustomerMobileNumber
        {
            get
            {
                return _CustomerMobileNumber;
            }
            set
            {
                if (value == null)
                    _CustomerMobileNumber = string.Empty;
                else
                    _CustomerMobileNumber = value;

            }
        }
        public string CustomerEmailId
        {
            get
            {
                return _CustomerEmailId;
            }
            set
            {
                if (value == null)
                    _CustomerEmailId = string.Empty;
                else
                    _CustomerEmailId = value;

            }
        }
        /// <summary>
        /// SendVia is free text with the null-to-empty rule; nothing here restricts it to a fixed
        /// set of choices.
        /// </summary>
        public string SendVia
        {
            get
            {
                return _SendVia;
            }
            set
            {
                if (value == null)
                    _SendVia = string.Empty;
                else
                    _SendVia = value;

            }
        }
        /// <summary>
        /// TotalAmount, ActualTotalAmount and SubTotalAmount are three independent stored values.
        /// Setting one never updates another, so a caller that changes the subtotal must set the
        /// totals itself.
        /// </summary>
        public double? TotalAmount
        {
            get
            {
                return _TotalAmount;
            }
            set
            {
                if (value == null)
                    _TotalAmount = 0;
                else
                    _TotalAmount = value;

            }
        }
        public double? ActualTotalAmount
        {
            get
            {
                return _ActualTotalAmount;
            }
            set
            {
                if (value == null)
                    _ActualTotalAmount = 0;
                else
                    _ActualTotalAmount = value;

            }
        }
        public double? SubTotalAmount
        {
            get
            {
                return _SubTotalAmount;
            }
            set
            {
                if (value == null)
                    _SubTotalAmount = 0;
                else
                    _SubTotalAmount = value;

            }
        }
        /// <summary>
        /// The invoice number is text, so leading zeros are preserved. Null reads back as empty,
        /// which a caller cannot tell apart from an assigned empty string.
        /// </summary>
        public string InvoiceNumber
        {
            get
            {
                return _InvoiceNumber;
            }
            set
            {
                if (value == null)
                    _InvoiceNumber = string.Empty;
                else
                    _InvoiceNumber = value;

            }
        }
        /// <summary>
        /// PaymentStatus is free text that reads as empty, not null, when never set or set to null.
        /// </summary>
        public string PaymentStatus
        {
            get
            {
                return _PaymentStatus;
            }
            set
            {
                if (value == null)
                    _PaymentStatus = string.Empty;
                else
                    _PaymentStatus = value;

            }
        }
        /// <summary>
        /// Nullable int whose setter turns null into 0, so UserId.Value never throws. After
        /// assignment, a missing user and user 0 look the same.
        /// </summary>
        public int? UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                if (value == null)
                    _UserId = 0;
                else
                    _UserId = value;

            }
        }
        /// <summary>
        /// Issue and due dates are kept as strings with no parsing, so their format is whatever was
        /// assigned. An unset date reads as empty text.
        /// </summary>
        public string IssueDate
        {
            get
            {
                return _IssueDate;
            }
            set
            {
                if (value == null)
                    _IssueDate = string.Empty;
                else
                    _IssueDate = value;

            }
        }
        public string DueDate
        {
            get
            {
                return _DueDate;
            }
            set
            {
                if (value == null)
                    _DueDate = string.Empty;
                else
                    _DueDate = value;

            }
        }
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                if (value == null)
                    _CompanyName = string.Empty;
                else
                    _CompanyName = value;

            }
        }
        public string CountryCode
        {
            get
            {
                return _CountryCode;
            }
            set
            {
                if (value == null)
                    _CountryCode = string.Empty;
                else
                    _CountryCode = value;

            }
        }
        public string M_Language
        {
            get
            {
                return _M_Language;
            }
            set
            {
                if (value == null)
                    _M_Language = string.Empty;
                else
                    _M_Language = value;

            }
        }
        /// <summary>
        /// TenderType and PaymentMode are separate free-text fields with the null-to-empty rule;
        /// nothing ties one to the other.
        /// </summary>
        public string TenderType
        {
            get
            {
                return _TenderType;
            }
            set
            {
                if (value == null)
                    _TenderType = string.Empty;
                else
                    _TenderType = value;

            }
        }
        public string PaymentMode
        {
            get
            {
                return _PaymentMode;
            }
            set
            {
                if (value == null)
                    _PaymentMode = string.Empty;
                else
                    _PaymentMode = value;

            }
        }
        /// <summary>
        /// The tip is stored apart from TotalAmount, and nothing here adds it to the total. Null
        /// reads back as 0.
        /// </summary>
        public double? TipAmount
        {
            get
            {
                return _TipAmount;
            }
            set
            {
                if (value == null)
                    _TipAmount = 0;
                else
                    _TipAmount = value;

            }
        }
        public string ReceiptNumber
        {
            get
            {
                return _ReceiptNumber;
            }
            set
            {
                if (value == null)
                    _ReceiptNumber = string.Empty;
                else
                    _ReceiptNumber = value;

            }
        }
        /// <summary>
        /// Coordinates are held as text, not numbers, so a caller wanting arithmetic must parse
        /// them. An unset value reads as empty rather than null.
        /// </summary>
        public string Latitude
        {
            get
            {
                return _Latitude;
            }
            set
            {
                if (value == null)
                    _Latitude = string.Empty;
                else
                    _Latitude = value;

            }
        }
        public string Longitude
        {
            get
            {
                return _Longitude;
            }
            set
            {
                if (value == null)
                    _Longitude = string.Empty;
                else
                    _Longitude = value;

            }
        }
        /// <summary>
        /// AmountTender and AmountChanges are stored independently. Tendering 20 on a 17.50 total
        /// does not set AmountChanges to 2.50 here; the caller must assign it.
        /// </summary>
        public double? AmountTender
        {
            get
            {
                return _AmountTender;
            }
            set
            {
                if (value == null)
                    _AmountTender = 0;
                else
                    _AmountTender = value;

            }
        }
        public double? AmountChanges
        {
            get
            {
                return _AmountChanges;
            }
            set
            {
                if (value == null)
                    _AmountChanges = 0;
                else
                    _AmountChanges = value;

            }
        }

        /// <summary>
        /// Both branches store the incoming flag, so this behaves like a plain bool property
        /// starting at false.
        /// </summary>
        public bool IsRefundedTip
        {
            get
            {
                return _IsRefundedTip;
            }
            set
            {
                if (value == false)
                    _IsRefundedTip = false;
                else
                    _IsRefundedTip = value;

            }
        }
        /// <summary>
        /// Parent_InvoiceNumber, Reason and RefundedItemId follow the null-to-empty rule.
        /// RefundedItemId is one string, not a list.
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
                    _Parent_InvoiceNumber = string.Empty;
                else
                    _Parent_InvoiceNumber = value;

            }
        }
        public string Reason
        {
            get
            {
                return _Reason;
            }
            set
            {
                if (value == null)
                    _Reason = string.Empty;
                else
                    _Reason = value;

            }
        }
        public string RefundedItemId
        {
            get
            {
                return _RefundedItemId;
            }
            set
            {
                if (value == null)
                    _RefundedItemId = string.Empty;
                else
                    _RefundedItemId = value;

            }
        }
        /// <summary>
        /// The auto-properties from here on have no null guard. The lists and nested objects read
        /// as null until assigned, so callers must check them before iterating Items, SplitItems or
        /// PaymentDetails.
        /// </summary>
        public bool IsRefundable { get; set; }
        public bool IsRecurringPayment { get; set; }
        public MerchantInfo MerchantInfo { get; set; }
        public List<Items> Items { get; set; }

        public List<SplitItems> SplitItems { get; set; }

        public List<PaymentDetail> PaymentDetails { get; set; }
        /// <summary>
        /// Account and routing numbers are text, so leading zeros survive; null becomes empty.
        /// </summary>
        public string ACCOUNT_NUMBER
        {
            get
            {
                return _ACCOUNT_NUMBER;
            }
            set
            {
                if (value == null)
                    _ACCOUNT_NUMBER = string.Empty;
                else
                    _ACCOUNT_NUMBER = value;

            }
        }
        public string ROUTING_NUMBER
        {
            get
            {
                return _ROUTING_NUMBER;
            }
            set
            {
                if (value == null)
                    _ROUTING_NUMBER = string.Empty;
                else
                    _ROUTING_NUMBER = value;

            }
        }
        /// <summary>
        /// CHECK_AMOUNT is double?, with null turned into 0. It is separate from the ChequeAmount
        /// auto-property further down, and setting one leaves the other untouched.
        /// </summary>
        public double? CHECK_AMOUNT
        {
            get
            {
                return _CHECK_AMOUNT;
            }
            set
            {
                if (value == null)
                    _CHECK_AMOUNT = 0;
                else
                    _CHECK_AMOUNT = value;

            }
        }
        public string LoggedInUserName
        {
            get
            {
                return _LoggedInUserName;
            }
            set
            {
                if (value == null)
                    _LoggedInUserName = string.Empty;
                else
                    _LoggedInUserName = value;

            }
        }
        public bool IsSubUser { get; set; }
        /// <summary>
        /// Discount is a plain double with no guard that starts at 0. This class never subtracts it
        /// from any total.
        /// </summary>
        public double Discount { get; set; }
        /// <summary>
        /// Both branches store the value, so PaidAmount, RemainingAmount, RemainingDiscount and
        /// RemainingTaxAmount behave as plain doubles. RemainingAmount is not recomputed from
        /// TotalAmount minus PaidAmount: with a total of 100 and 40 paid, it still reads 0 until a
        /// caller assigns 60.
        /// </summary>
        public double PaidAmount
        {
            get
            {
                return _PaidAmount;
            }
            set
            {
                if (value == 0)
                    _PaidAmount = 0;
                else
                    _PaidAmount = value;

            }
        }
        public double RemainingAmount
        {
            get
            {
                return _RemainingAmount;
            }
            set
            {
                if (value == 0)
                    _RemainingAmount = 0;
                else
                    _RemainingAmount = value;

            }
        }
        /// <summary>
        /// TotalAmountPaid is a flag, not a sum, and nothing here keeps it in step with
        /// RemainingAmount.
        /// </summary>
        public bool TotalAmountPaid { get; set; }
        public bool IsSplitPayment { get; set; }
        public double RemainingDiscount
        {
            get
            {
                return _RemainingDiscount;
            }
            set
            {
                if (value == 0)
                    _RemainingDiscount = 0;
                else
                    _RemainingDiscount = value;

            }
        }
        public double RemainingTaxAmount
        {
            get
            {
                return _RemainingTaxAmount;
            }
            set
            {
                if (value == 0)
                    _RemainingTaxAmount = 0;
                else
                    _RemainingTaxAmount = value;

            }
        }
        public List<OrderDiscount> OrderDiscounts { get; set; }
        public TransactionInfoStatus TransactionInfo { get; set; }

        public TransactionResponseModel TransactionResponseModel { get; set; }

        /// <summary>
        /// ChequeAmount and the Paid and RemainingSplit figures are unguarded doubles starting at
        /// 0. They are separate from CHECK_AMOUNT and PaidAmount above and are never summed here.
        /// </summary>
        public double ChequeAmount { get; set; }
        public double PaidSubtotalAmount { get; set; }
        public double PaidODAmount { get; set; }
        public double PaidTaxAmount { get; set; }
        public double PaidItemAmount { get; set; }
        public double RemainingSplitItemAmount { get; set; }
        /// <summary>
        /// OpenOrderID reads as empty, never null, because its field starts empty and the setter
        /// swaps null for empty.
        /// </summary>
        public string OpenOrderID
        {
            get
            {
                return _OpenOrderID;
            }
            set
            {
                if (value == null)
                    _OpenOrderID = string.Empty;
                else
                    _OpenOrderID = value;

            }
        }

        #region PRODUCTION VARIABLE
        /// <summary>
        /// Backing fields start at string.Empty or 0, so getters return non-null values even if
        /// their setters were never called. The int and double fields without an initializer rely
        /// on the type default of 0.
        /// </summary>
        private int _Id;
        private double _PaidAmount;
        private double _RemainingAmount;
        private double _RemainingDiscount;
        private double _RemainingTaxAmount;
        private string _OpenOrderID = string.Empty;
        private double? _TaxPercentage = 0;
        private double? _TaxAmount = 0;
        private string _MerchantId = string.Empty;
        private string _CustomerFirstName = string.Empty;
        private string _CustomerLastName = string.Empty;
        private string _CustomerMobileNumber = string.Empty;
        private string _CustomerEmailId = string.Empty;
        private string _SendVia = string.Empty;
        private double? _TotalAmount = 0;
        private double? _ActualTotalAmount = 0;
        private double? _SubTotalAmount = 0;
        private string _InvoiceNumber = string.Empty;
        private string _PaymentStatus = string.Empty;
        private int? _UserId = 0;
        private string _IssueDate = string.Empty;
        private string _DueDate = string.Empty;
        private string _CompanyName = string.Empty;
        private string _CountryCode = string.Empty;
        private string _M_Language = string.Empty;
        private string _TenderType = string.Empty;
        private string _PaymentMode = string.Empty;
        private double? _TipAmount = 0;
        private string _ReceiptNumber = string.Empty;
        private string _Latitude = string.Empty;
        private string _Longitude = string.Empty;
        private double? _AmountTender = 0;
        private double? _AmountChanges = 0;
        private bool _IsRefundedTip = false;
        private string _Parent_InvoiceNumber = string.Empty;
        private string _Reason = string.Empty;
        private string _RefundedItemId = string.Empty;
        private string _ACCOUNT_NUMBER = string.Empty;
        private string _ROUTING_NUMBER = string.Empty;
        private double? _CHECK_AMOUNT = 0;
        private string _LoggedInUserName = string.Empty;
        #endregion

    }
    /// <summary>
    /// Merchant bank details held as plain strings with no defaults, so each reads as null until
    /// assigned. userid is spelled in lower case, unlike UserId elsewhere.
    /// </summary>
    public class ACHMerchantDetails
    {
        public int userid { get; set; }
        public string AccountNumber { get; set; }
        public string RoutingNumber { get; set; }
        public string MerchantId { get; set; }
    }
    /// <summary>
    /// Payment data with ChequeAmount as decimal, unlike the double? amounts of
    /// ACHInvoiceResponseData, so copying between them needs an explicit conversion. Every string
    /// starts as null.
    /// </summary>
    public class ACHTransactionData
    {
        public string PaymentOrigin { get; set; }
        public string AccountType { get; set; }
        public string OperationType { get; set; }
        public string SettlementType { get; set; }
        public decimal ChequeAmount { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public bool IsBusinessPayment { get; set; }
        public string BillingPhone { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IndustryType { get; set; }
        public int UserId { get; set; }
    }
    /// <summary>
    /// Every field except UserID is a string, CHECK_AMOUNT included, so amounts must be formatted
    /// as text before assignment. Whether the text reads "12.50" or "12.5" depends on the caller's
    /// formatting and culture.
    /// </summary>
    public class ACHRequest
    {
        public string TERMINAL_ID { get; set; }
        public string SEC_CODE { get; set; }
        public string ACCOUNT_TYPE { get; set; }
        public string ACCOUNT_NUMBER { get; set; }
        public string ROUTING_NUMBER { get; set; }
        public string CHECK_NUMBER { get; set; }
        public string IDENTIFIER { get; set; }
        public string CHECK_AMOUNT { get; set; }
        public string FIRST_NAME { get; set; }
        public string LAST_NAME { get; set; }
        public string ADDRESS1 { get; set; }
        public string ADDRESS2 { get; set; }
        public string CITY { get; set; }
        public string ZIP { get; set; }
        public string STATE { get; set; }
        public string DL_STATE { get; set; }
        public string DL_NUMBER { get; set; }
        public string PHONE_NUMBER { get; set; }
        public string COMPANY_NAME { get; set; }
        public string COURTESY_CARD_ID { get; set; }
        public int UserID { get; set; }
    }
    /// <summary>
    /// All outcome fields are text, so a caller checking success has to compare strings. None has a
    /// default, and unset ones read as null.
    /// </summary>
    public class ACHResponse
    {
        public string Result { get; set; }
        public string ResultId { get; set; }
        public string Error { get; set; }
        public string RequestId { get; set; }
        public string ApprovalCode { get; set; }
        public string ACHTransactionInfoID { get; set; }
    }
}
