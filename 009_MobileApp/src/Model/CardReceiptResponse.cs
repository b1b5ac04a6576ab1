/*
 * CardReceiptResponse holds status, code and message text, with setters that replace null with an
 * empty string, and wraps a CashReceiptCardDataResponse under ResponseCardData. The data class
 * uses non-nullable doubles and ints, so unset amounts read as 0 instead of null. Its text fields
 * with backing fields turn null into empty. The later auto-properties, such as ReceiptURL and
 * TransactionId, have no such guard. No member derives one amount from another.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    /// <summary>
    /// Assigning Status = null and Message = "Saved" leaves Status as empty text and Message as
    /// "Saved", so comparing Status never hits a null reference. ResponseCardData can still be
    /// null.
    /// </summary>
    public class CardReceiptResponse
    {
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;

            }
        }
        public string StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;

            }
        }
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;

            }
        }
        public CashReceiptCardDataResponse ResponseCardData { get; set; }

        #region PRODUCTION VARIABLE
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        #endregion
    }

    /// <summary>
    /// Unlike ACHInvoiceResponseData, the amounts here are plain double and int, so a missing value
    /// cannot be null and reads as 0. SplitItems is null until assigned.
    /// </summary>
    public class CashReceiptCardDataResponse
    {
        public List<SplitItems> SplitItems { get; set; }
        /// <summary>
        /// The Id and UserId setters store every value unchanged, zero included.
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
        /// TaxPercentage and TaxAmount are stored independently. With a 10 percent rate on a 50
        /// subtotal, TaxAmount stays 0 until 5 is assigned.
        /// </summary>
        public double TaxPercentage
        {
            get
            {
                return _TaxPercentage;
            }
            set
            {
                if (value == 0)
                    _TaxPercentage = 0;
                else
                    _TaxPercentage = value;

            }
        }
        public double TaxAmount
        {
            get
            {
                return _TaxAmount;
            }
            set
            {
                if (value == 0)
                    _TaxAmount = 0;
                else
                    _TaxAmount = value;

            }
        }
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
        /// TotalAmount, ActualTotalAmount and SubTotalAmount are separate stored numbers with no
        /// link between them.
        /// </summary>
        public double TotalAmount
        {
            get
            {
                return _TotalAmount;
            }
            set
            {
                if (value == 0)
                    _TotalAmount = 0;
                else
                    _TotalAmount = value;

            }
        }
        public double ActualTotalAmount
        {
            get
            {
                return _ActualTotalAmount;
            }
            set
            {
                if (value == 0)
                    _ActualTotalAmount = 0;
                else
                    _ActualTotalAmount = value;

            }
        }
        public double SubTotalAmount
        {
            get
            {
                return _SubTotalAmount;
            }
            set
            {
                if (value == 0)
                    _SubTotalAmount = 0;
                else
                    _SubTotalAmount = value;

            }
        }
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
        public int UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                if (value == 0)
                    _UserId = 0;
                else
                    _UserId = value;

            }
        }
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
        /// TipAmount is a plain double kept apart from TotalAmount; nothing here adds it in.
        /// </summary>
        public double TipAmount
        {
            get
            {
                return _TipAmount;
            }
            set
            {
                if (value == 0)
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
        /// AmountTender and AmountChanges are both assigned by the caller. Tendering 20 on 18.75
        /// leaves AmountChanges at 0 unless 1.25 is set.
        /// </summary>
        public double AmountTender
        {
            get
            {
                return _AmountTender;
            }
            set
            {
                if (value == 0)
                    _AmountTender = 0;
                else
                    _AmountTender = value;

            }
        }
        public double AmountChanges
        {
            get
            {
                return _AmountChanges;
            }
            set
            {
                if (value == 0)
                    _AmountChanges = 0;
                else
                    _AmountChanges = value;

            }
        }
        /// <summary>
        /// These flags are unguarded auto-properties that start false and are stored as assigned.
        /// </summary>
        public bool IsRefundable { get; set; }
        public bool IsRefundedTip { get; set; }
        public bool IsSubUser { get; set; }
        public double Discount { get; set; }
        /// <summary>
        /// PaidAmount and RemainingAmount keep whatever is assigned. RemainingAmount equals
        /// TotalAmount minus PaidAmount only if the caller sets it so.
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
        /// TotalAmountPaid is a flag and is not checked against RemainingAmount being 0.
        /// </summary>
        public bool TotalAmountPaid { get; set; }
        public string ImagePath { get; set; }
        public bool IsSplitPayment { get; set; }
        /// <summary>
        /// ImagePath and ReceiptURL are unguarded strings, so they read as null when absent, unlike
        /// the guarded text fields above.
        /// </summary>
        public string ReceiptURL { get; set; }
        /// <summary>
        /// RefundAmount is decimal? and stays null when unset, while the other amounts are double,
        /// so arithmetic mixing them needs an explicit conversion.
        /// </summary>
        public decimal? RefundAmount { get; set; }
        public string TransactionId { get; set; }

        /// <summary>
        /// RemainingDiscount and RemainingTaxAmount are plain auto-properties here, without backing
        /// fields, and both start at 0.
        /// </summary>
        public double RemainingDiscount { get; set; }
        public double RemainingTaxAmount { get; set; }

        /// <summary>
        /// FirstDataResponse is a single string and is not parsed here.
        /// </summary>
        public string FirstDataResponse { get; set; }

        public double PaidSubtotalAmount { get; set; }
        public double PaidODAmount { get; set; }
        public double PaidTaxAmount { get; set; }
        public double PaidItemAmount { get; set; }
        public double RemainingSplitItemAmount { get; set; }
        /// <summary>
        /// OpenOrderID and TableNumber are unguarded strings that read as null when unset.
        /// </summary>
        public string OpenOrderID { get; set; }

        public string TableNumber { get; set; }
        /// <summary>
        /// OrderItemIds and SplitItemIds are single strings, not lists; this class does not split
        /// them.
        /// </summary>
        public string OrderItemIds { get; set; }
        public string SplitItemIds { get; set; }
        /// <summary>
        /// IsRefundByAmount is a nullable bool, so null, false and true are three distinct states.
        /// </summary>
        public bool? IsRefundByAmount { get; set; }

        #region PRODUCTION VARIABLE
        /// <summary>
        /// Numeric backing fields take the type default of 0 and string ones start empty, so a
        /// fresh object reads 0 or empty text for every guarded property.
        /// </summary>
        private int _Id;
        private double _TaxPercentage;
        private double _TaxAmount;
        private double _TotalAmount;
        private double _ActualTotalAmount;
        private double _SubTotalAmount;
        private int _UserId;
        private double _TipAmount;
        private double _AmountTender;
        private double _AmountChanges;
        private double _PaidAmount;
        private double _RemainingAmount;
        private string _MerchantId = string.Empty;
        private string _InvoiceNumber = string.Empty;
        private string _PaymentStatus = string.Empty;
        private string _TenderType = string.Empty;
        private string _PaymentMode = string.Empty;
        private string _ReceiptNumber = string.Empty;
        #endregion
    }
}
