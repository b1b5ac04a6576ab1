/*
 * Describes one recurring-charge subscription: schedule, amounts and tax, frequency, next charge
 * date, card and receipt contact details, audit fields and payment method. Almost every property
 * uses a backing field with a default and a setter that swaps null for that default, so readers
 * get string.Empty, 0, 0.0 or a timestamp instead of null. The dates mix types: ScheduleStartDate
 * and NextChargeDate are strings, while ScheduleEndDate, CreatedDate and ModifiedDate are nullable
 * DateTime values that fall back to the current local time. IsActive and IsAdvancePayment are
 * plain bools defaulting to false.
 */
using System;

namespace MobileApp.Model
{
    public class SubscriptionDetailsListResponseData
    {
        /// <summary>
        /// No initializer, so the id is 0 until set.
        /// </summary>
        int _SubscriptionId;
        string _SubscriptionName = string.Empty;
        string _InvoiceNumber = string.Empty;
        
        public int SubscriptionId
        {
            get
            {
                return _SubscriptionId;
            }
            set
            {
                // Both branches store the input, so 0 and every other int are kept as given; the
                // branch adds no rule.
                if (value == 0)
                {
                    _SubscriptionId = 0;
                }
                else
                {
                    _SubscriptionId = value;
                }
            }
        }
        
        public string SubscriptionName
        {
            get
            {
                return _SubscriptionName;
            }
            set
            {
                // Null becomes string.Empty while empty and whitespace strings are kept, so a test
                // for a missing name should use string.IsNullOrEmpty rather than a null check.
                if (value == null)
                {
                    _SubscriptionName = string.Empty;
                }
                else
                {
                    _SubscriptionName = value;
                }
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
        /// The start date is text, so its format comes from whatever sets it; nothing here parses
        /// or validates it.
        /// </summary>
        string _ScheduleStartDate = string.Empty;
        
        public string ScheduleStartDate
        {
            get
            {
                return _ScheduleStartDate;
            }
            set
            {
                if (value == null)
                {
                    _ScheduleStartDate = string.Empty;
                }
                else
                {
                    _ScheduleStartDate = value;
                }
            }
        }
        /// <summary>
        /// The initializer runs at construction, so an object that never receives an end date
        /// reports the moment it was created rather than an empty value.
        /// </summary>
        DateTime? _ScheduleEndDate = DateTime.Now;
        
        public DateTime? ScheduleEndDate
        {
            get
            {
                return _ScheduleEndDate;
            }
            set
            {
                // A null end date is replaced by DateTime.Now at the time of assignment; setting
                // null at 10:15 local time yields 10:15 that day, so a missing date reads back as
                // a real timestamp and HasValue is always true.
                if (!value.HasValue)
                {
                    _ScheduleEndDate = DateTime.Now;
                }
                else
                {
                    _ScheduleEndDate = value;
                }
            }
        }
        /// <summary>
        /// Amount, TaxRateInPercentage, TaxAmount and TotalAmount all start at 0.0 and turn null
        /// into 0.0, so they never read back as null.
        /// </summary>
        double? _Amount = 0.0;
        
        public double? Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                if (!value.HasValue)
                {
                    _Amount = 0.0;
                }
                else
                {
                    _Amount = value;
                }
            }
        }
        /// <summary>
        /// Stored as given with no link to Amount or TaxAmount; with Amount 100 and a rate of 8.25,
        /// nothing here computes 8.25 tax or a 108.25 total, so those values must be set
        /// separately.
        /// </summary>
        double? _TaxRateInPercentage = 0.0;
       
        public double? TaxRateInPercentage
        {
            get
            {
                return _TaxRateInPercentage;
            }
            set
            {
                if (!value.HasValue)
                {
                    _TaxRateInPercentage = 0.0;
                }
                else
                {
                    _TaxRateInPercentage = value;
                }
            }
        }
        double? _TaxAmount = 0.0;
        
        public double? TaxAmount
        {
            get
            {
                return _TaxAmount;
            }
            set
            {
                if (!value.HasValue)
                {
                    _TaxAmount = 0.0;
                }
                else
                {
                    _TaxAmount = value;
                }
            }
        }
        /// <summary>
        /// TotalAmount is independent of Amount and TaxAmount; the class does not check that they
        /// add up.
        /// </summary>
        double? _TotalAmount = 0.0;
       
        public double? TotalAmount
        {
            get
            {
                return _TotalAmount;
            }
            set
            {
                if (!value.HasValue)
                {
                    _TotalAmount = 0.0;
                }
                else
                {
                    _TotalAmount = value;
                }
            }
        }
        string _Comments = string.Empty;
        
        public string Comments
        {
            get
            {
                return _Comments;
            }
            set
            {
                if (value == null)
                {
                    _Comments = string.Empty;
                }
                else
                {
                    _Comments = value;
                }
            }
        }
        string _Frequency = string.Empty;
        
        public string Frequency
        {
            get
            {
                return _Frequency;
            }
            set
            {
                if (value == null)
                {
                    _Frequency = string.Empty;
                }
                else
                {
                    _Frequency = value;
                }
            }
        }
        /// <summary>
        /// FrequencyDays and FrequencyMonth default to 0 and map null to 0, so 0 is also what an
        /// unset frequency count looks like.
        /// </summary>
        int? _FrequencyDays = 0;
        
        public int? FrequencyDays
        {
            get
            {
                return _FrequencyDays;
            }
            set
            {
                if (!value.HasValue)
                {
                    _FrequencyDays = 0;
                }
                else
                {
                    _FrequencyDays = value;
                }
            }
        }
        /// <summary>
        /// Text like ScheduleStartDate; null becomes string.Empty and any other text is kept
        /// unchecked.
        /// </summary>
        string _NextChargeDate = string.Empty;
        
        public string NextChargeDate
        {
            get
            {
                return _NextChargeDate;
            }
            set
            {
                if (value == null)
                {
                    _NextChargeDate = string.Empty;
                }
                else
                {
                    _NextChargeDate = value;
                }
            }
        }
        /// <summary>
        /// CardNumber, ExpiryDate, CVV, ZipCode and CardHolderName are held as plain strings with
        /// only the null-to-empty rule; no format or length check is applied here.
        /// </summary>
        string _CardNumber = string.Empty;
        
        public string CardNumber
        {
            get
            {
                return _CardNumber;
            }
            set
            {
                if (value == null)
                {
                    _CardNumber = string.Empty;
                }
                else
                {
                    _CardNumber = value;
                }
            }
        }
        string _ExpiryDate = string.Empty;
        
        public string ExpiryDate
        {
            get
            {
                return _ExpiryDate;
            }
            set
            {
                if (value == null)
                {
                    _ExpiryDate = string.Empty;
                }
                else
                {
                    _ExpiryDate = value;
                }
            }
        }
        string _CVV = string.Empty;
        
        public string CVV
        {
            get
            {
                return _CVV;
            }
            set
            {
                if (value == null)
                {
                    _CVV = string.Empty;
                }
                else
                {
                    _CVV = value;
                }
            }
        }
        string _ZipCode = string.Empty;
        
        public string ZipCode
        {
            get
            {
                return _ZipCode;
            }
            set
            {
                if (value == null)
                {
                    _ZipCode = string.Empty;
                }
                else
                {
                    _ZipCode = value;
                }
            }
        }
        string _CardHolderName = string.Empty;
        
        public string CardHolderName
        {
            get
            {
                return _CardHolderName;
            }
            set
            {
                if (value == null)
                {
                    _CardHolderName = string.Empty;
                }
                else
                {
                    _CardHolderName = value;
                }
            }
        }
        /// <summary>
        /// Receipt email and mobile number each default to string.Empty, so an empty value is what
        /// a missing contact looks like after a null is set.
        /// </summary>
        string _ReceiptEmailId = string.Empty;
        
        public string ReceiptEmailId
        {
            get
            {
                return _ReceiptEmailId;
            }
            set
            {
                if (value == null)
                {
                    _ReceiptEmailId = string.Empty;
                }
                else
                {
                    _ReceiptEmailId = value;
                }
            }
        }
        string _ReceiptMobileNumber = string.Empty;
       
        public string ReceiptMobileNumber
        {
            get
            {
                return _ReceiptMobileNumber;
            }
            set
            {
                if (value == null)
                {
                    _ReceiptMobileNumber = string.Empty;
                }
                else
                {
                    _ReceiptMobileNumber = value;
                }
            }
        }
        /// <summary>
        /// Plain auto-property with no backing field, defaulting to false.
        /// </summary>
        public bool IsActive { get; set; }
        string _CreatedBy = string.Empty;
       
        public string CreatedBy
        {
            get
            {
                return _CreatedBy;
            }
            set
            {
                if (value == null)
                {
                    _CreatedBy = string.Empty;
                }
                else
                {
                    _CreatedBy = value;
                }
            }
        }
        /// <summary>
        /// CreatedDate and ModifiedDate follow the ScheduleEndDate rule: initialised to the
        /// construction time, with a null assignment becoming DateTime.Now at that moment.
        /// </summary>
        DateTime? _CreatedDate = DateTime.Now;
       
        public DateTime? CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                if (!value.HasValue)
                {
                    _CreatedDate = DateTime.Now;
                }
                else
                {
                    _CreatedDate = value;
                }
            }
        }
        string _ModifiedBy = string.Empty;
       
        public string ModifiedBy
        {
            get
            {
                return _ModifiedBy;
            }
            set
            {
                if (value == null)
                {
                    _ModifiedBy = string.Empty;
                }
                else
                {
                    _ModifiedBy = value;
                }
            }
        }
        DateTime? _ModifiedDate = DateTime.Now;
        
        public DateTime? ModifiedDate
        {
            get
            {
                return _ModifiedDate;
            }
            set
            {
                if (!value.HasValue)
                {
                    _ModifiedDate = DateTime.Now;
                }
                else
                {
                    _ModifiedDate = value;
                }
            }
        }
        /// <summary>
        /// Defaults to 0 like FrequencyDays; both are nullable in type but never hold null.
        /// </summary>
        int? _FrequencyMonth = 0;
        
        public int? FrequencyMonth
        {
            get
            {
                return _FrequencyMonth;
            }
            set
            {
                if (!value.HasValue)
                {
                    _FrequencyMonth = 0;
                }
                else
                {
                    _FrequencyMonth = value;
                }
            }
        }
        /// <summary>
        /// Null becomes string.Empty; the allowed method values are not constrained here.
        /// </summary>
        string _PaymentMethod = string.Empty;
        
        public string PaymentMethod
        {
            get
            {
                return _PaymentMethod;
            }
            set
            {
                if (value == null)
                {
                    _PaymentMethod = string.Empty;
                }
                else
                {
                    _PaymentMethod = value;
                }
            }
        }
        /// <summary>
        /// Plain bool defaulting to false; no setter logic ties it to PaymentMethod or the amounts.
        /// </summary>
        public bool IsAdvancePayment { get; set; }
    }
}
