/*
 * Carries the full receipt for a sale or invoice: merchant and customer details, amounts, tax,
 * tip, discounts, line and split items, payment rows, refund and recurring flags, and order
 * identifiers. Most string properties use a setter that stores an empty string when given null, so
 * their getters return "" instead of null. The nested objects and lists are plain auto-properties
 * and stay null until assigned. Numeric setters test for zero but store the value they are given.
 * No member reads another, so the properties can be filled in any order.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class CashReceiptResponseData
    {
        private string _MerchantId = string.Empty;
        public string MerchantId
        {
            get { return _MerchantId; }
            set
            {
                // A null from the sender becomes an empty string, so MerchantId can be compared or
                // joined without a null check. The same pattern repeats for the guarded string
                // properties below.
                if (value == null)
                {
                    _MerchantId = string.Empty;
                    return;
                }
                _MerchantId = value;
            }
        }

        /// <summary>
        /// MerchantInfo and GiftCardSaleDetails have no default, so check them for null before
        /// reading their members.
        /// </summary>
        public MerchantInfo MerchantInfo { get; set; }

        public GiftCardSaleDetailsResponse GiftCardSaleDetails { get; set; }
        
        /// <summary>
        /// First and last name each default to an empty string. For a receipt with no customer,
        /// CustomerFirstName + " " + CustomerLastName yields a single space instead of throwing.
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

        private double _TotalAmount;
        public double TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                // The zero test only changes negative zero: assigning -0.0 compares equal to 0 and
                // is stored as +0.0. Any other value, NaN included, is stored as given. The same
                // holds for each double setter of this shape below.
                if (value == 0)
                {
                    _TotalAmount = 0;
                    return;
                }
                _TotalAmount = value;
            }
        }

        /// <summary>
        /// TotalAmount, ActualTotalAmount and SubTotalAmount are not tied together here. Each holds
        /// what the sender supplied, and no sum is checked.
        /// </summary>
        private double _ActualTotalAmount;
        public double ActualTotalAmount
        {
            get { return _ActualTotalAmount; }
            set
            {
                if (value == 0)
                {
                    _ActualTotalAmount = 0;
                    return;
                }
                _ActualTotalAmount = value;
            }
        }

        private double _SubTotalAmount;
        public double SubTotalAmount
        {
            get { return _SubTotalAmount; }
            set
            {
                if (value == 0)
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

        private int _UserId;
        public int UserId
        {
            get { return _UserId; }
            set
            {
                // An int has a single zero, so this test stores exactly what is assigned; UserId
                // reads 0 until set.
                if (value == 0)
                {
                    _UserId = 0;
                    return;
                }
                _UserId = value;
            }
        }

        /// <summary>
        /// Dates are kept as text and are not parsed in this class. Their format is whatever the
        /// sender used, and an absent date reads as an empty string.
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
        /// RefundType reads and writes the field _RefundMessageText, so the two names refer to one
        /// value.
        /// </summary>
        private string _RefundMessageText = string.Empty;
        public string RefundType
        {
            get { return _RefundMessageText; }
            set
            {
                if (value == null)
                {
                    _RefundMessageText = string.Empty;
                    return;
                }
                _RefundMessageText = value;
            }
        }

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

        /// <summary>
        /// M_Language and IsSpanishLanguage are independent: setting one does not update the other.
        /// </summary>
        private string _M_Language = string.Empty;
        public string M_Language
        {
            get { return _M_Language; }
            set
            {
                if (value == null)
                {
                    _M_Language = string.Empty;
                    return;
                }
                _M_Language = value;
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
        /// TipAmount is held apart from the totals, and nothing here adds it into TotalAmount.
        /// </summary>
        private double _TipAmount;
        public double TipAmount
        {
            get { return _TipAmount; }
            set
            {
                if (value == 0)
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

        /// <summary>
        /// The coordinates are strings, not numbers, so an unset position reads as an empty string
        /// instead of 0.
        /// </summary>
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

        /// <summary>
        /// Stores the card text exactly as the sender gives it, except that null becomes empty.
        /// </summary>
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
        /// The tendered amount and the change are stored as sent. The class does not work out
        /// AmountChanges as AmountTender minus TotalAmount. For a 20.00 tender on an 18.50 total,
        /// the caller must supply the 1.50.
        /// </summary>
        private double _AmountTender;
        public double AmountTender
        {
            get { return _AmountTender; }
            set
            {
                if (value == 0)
                {
                    _AmountTender = 0;
                    return;
                }
                _AmountTender = value;
            }
        }

        private double _AmountChanges;
        public double AmountChanges
        {
            get { return _AmountChanges; }
            set
            {
                if (value == 0)
                {
                    _AmountChanges = 0;
                    return;
                }
                _AmountChanges = value;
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
        /// <summary>
        /// IsRefundable and IsRefundedTip read false until set.
        /// </summary>
        public bool IsRefundable { get; set; }
        public bool IsRefundedTip { get; set; }


        public bool IsSpanishLanguage { get; set; }

        /// <summary>
        /// The property ACCOUNT_NUMBER and its field _Account_Number differ only in case; null
        /// still becomes an empty string.
        /// </summary>
        private string _Account_Number = string.Empty;
        public string ACCOUNT_NUMBER
        {
            get { return _Account_Number; }
            set
            {
                if (value == null)
                {
                    _Account_Number = string.Empty;
                    return;
                }
                _Account_Number = value;
            }
        }

        public bool IsSubUser { get; set; }
        /// <summary>
        /// Discount is a plain double with no zero test, so -0.0 is kept as assigned, unlike the
        /// guarded amounts.
        /// </summary>
        public double Discount { get; set; }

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
        private int _Id;
        public int Id
        {
            get { return _Id; }
            set
            {
                if (value == 0)
                {
                    _Id = 0;
                    return;
                }
                _Id = value;
            }
        }
        private double _TaxPercentage;
        public double TaxPercentage
        {
            get { return _TaxPercentage; }
            set
            {
                if (value == 0)
                {
                    _TaxPercentage = 0;
                    return;
                }
                _TaxPercentage = value;
            }
        }
        /// <summary>
        /// Items and SplitItems have no initializer, so they are null, not empty, until assigned;
        /// check for null before iterating.
        /// </summary>
        public List<Items> Items { get; set; }
        public List<SplitItems> SplitItems { get; set; }
        /// <summary>
        /// TaxAmount is not derived from SubTotalAmount and TaxPercentage in this class. Both come
        /// from the sender and can disagree without any check.
        /// </summary>
        private double _TaxAmount;
        public double TaxAmount
        {
            get { return _TaxAmount; }
            set
            {
                if (value == 0)
                {
                    _TaxAmount = 0;
                    return;
                }
                _TaxAmount = value;
            }
        }
        /// <summary>
        /// The transaction, order discount, payment and customer members below follow the same rule
        /// and are null until assigned.
        /// </summary>
        public TransactionInfoStatus TransactionInfo { get; set; }
        public TransactionResponseModel TransactionResponseModel { get; set; }
        public List<OrderDiscount> OrderDiscounts { get; set; }
        public List<PaymentDetail> PaymentDetails { get; set; }
        public CustomerInformation CustomerInfo { get; set; }
        /// <summary>
        /// PaidAmount is written on one line but uses the same zero test as the other doubles. Its
        /// backing field is declared after it, which C# allows.
        /// </summary>
        public double PaidAmount { get { return _PaidAmount; } set { if (value == 0) { _PaidAmount = 0; return; } _PaidAmount = value; } }
        private double _PaidAmount;
        /// <summary>
        /// RemainingAmount is stored as sent, not computed as TotalAmount minus PaidAmount.
        /// TotalAmountPaid is a separate flag and is not set from it.
        /// </summary>
        public double RemainingAmount
        {
            get { return _RemainingAmount; }
            set { if (value == 0) { _RemainingAmount = 0; return; } _RemainingAmount = value; }
        }
        public bool TotalAmountPaid { get; set; }
        private double _RemainingAmount;
        public string ImagePath { get; set; }
        public string MerchantLogoImagePath { get; set; }
        public bool IsSplitPayment { get; set; }
        public string ReceiptURL { get; set; }
        /// <summary>
        /// RefundAmount is a nullable decimal, unlike the double amounts. A missing refund stays
        /// null, and arithmetic mixing it with the doubles needs an explicit conversion.
        /// </summary>
        public decimal? RefundAmount { get; set; }
        public bool IsRecurringPayment { get; set; }
        /// <summary>
        /// Like the other date strings, an unset end date reads as empty instead of null.
        /// </summary>
        private string _RecurringEndDate = string.Empty;
        public string RecurringEndDate
        {
            get { return _RecurringEndDate; }
            set
            {
                if (value == null)
                {
                    _RecurringEndDate = string.Empty;
                    return;
                }
                _RecurringEndDate = value;
            }
        }
        /// <summary>
        /// From here down, most members are plain auto-properties, so their strings and lists can
        /// be null even though the guarded fields above cannot.
        /// </summary>
        public string TransactionId { get; set; }
        public double RemainingDiscount { get; set; }
        public double RemainingTaxAmount { get; set; }
        /// <summary>
        /// A nullable flag: null means no value was sent, which is not the same as false.
        /// </summary>
        public bool? AllowCardOnFile { get; set; }
        public string FirstDataResponse { get; set; }
        public List<Reminders> Reminders { get; set; }
        public bool IsReminder { get; set; }
        public bool IsShippingAddress { get; set; }
        public bool AllowTip { get; set; }
        public bool SaveCustomerCard { get; set; }
        public string Message_Invoice { get; set; }
        /// <summary>
        /// The paid breakdown values are plain doubles with no link to the totals. The class does
        /// not sum them or check that they match PaidAmount.
        /// </summary>
        public double PaidSubtotalAmount { get; set; }
        public double PaidODAmount { get; set; }
        public double PaidTaxAmount { get; set; }
        public double PaidItemAmount { get; set; }
        public double RemainingSplitItemAmount { get; set; }
        public List<SplitOrderDiscount> SplitOrderDiscounts { get; set; }
        /// <summary>
        /// Guarded like the earlier strings, so an order with no open order id reads as empty.
        /// </summary>
        private string _OpenOrderID = string.Empty;
        public string OpenOrderID
        {
            get { return _OpenOrderID; }
            set
            {
                if (value == null)
                {
                    _OpenOrderID = string.Empty;
                    return;
                }
                _OpenOrderID = value;
            }
        }
        public string TableNumber { get; set; }
        public bool IsDraft { get; set; }
        public string OrderItemIds { get; set; }
        public string SplitItemIds { get; set; }
        /// <summary>
        /// Nullable, so an absent flag can be told apart from false.
        /// </summary>
        public bool? IsRefundByAmount { get; set; }
    }
}
