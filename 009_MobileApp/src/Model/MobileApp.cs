namespace MobileApp.Model
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;

    /// <summary>
    /// Flat user profile returned to the app, mixing identity, merchant, device, role and
    /// cash-total data. Most string members are null-normalized, but RoleName, DevicePIN,
    /// FingerPrint and every auto-property are not, so callers should still check those for null.
    /// </summary>
    public class MobileUserDetailsResponse
    {

        /// <summary>
        /// Every string backing field starts as string.Empty, so a freshly built instance returns
        /// "" rather than null from these properties even if the setter is never called.
        /// </summary>
        private string _UserName = string.Empty;        
        private string _Password = string.Empty;
        private string _FirstName = string.Empty;
        private string _MiddleName = string.Empty;
        private string _LastName = string.Empty;
        private string _Address = string.Empty;
        private string _EmailId = string.Empty;
        private string _CreatedOn = string.Empty;
        private string _CreatedBy = string.Empty;
        private string _ModifiedBy = string.Empty;
        private string _ModifiedOn = string.Empty;
        private string _MerchantId = string.Empty;
        private string _Parent_MerchantId = string.Empty;
        private string _MerchantZipCode = string.Empty;
        private string _CountryCode = string.Empty;
        private string _PhoneNumber = string.Empty;
        private string _DeviceUUID = string.Empty;
        private string _DevicePIN = string.Empty;
        private string _RoleName = string.Empty;
       
        /// <summary>
        /// These bool and int fields are left at their defaults (false and 0), so an unset role
        /// reads as RoleID 0 with IsAdmin and IsOwner both false.
        /// </summary>
        private bool _IsAdmin;
        private bool _IsOwner;
        private int _RoleID;
       
        private string _FingerPrint = string.Empty;
        private int _ParentUserId;
        
      
        /// <summary>
        /// Plain auto-property with no backing field; it stays 0 until assigned.
        /// </summary>
        public int UserId { get; set; }

         /// <summary>
         /// Both branches of the setter store value as given, so assigning null leaves RoleName
         /// null, unlike UserName, where null becomes "". The initial value is still "" from the
         /// field initializer.
         /// </summary>
         public string RoleName
        {
            get
            {
                return this._RoleName;
            }
            set
            {
                if ((value == null))
                    this._RoleName = value;
                else
                    this._RoleName = value;
            }
        }


        /// <summary>
        /// Both branches assign the incoming value, so any int, 0 and negatives included, is stored
        /// unchanged; the zero test does not alter the result.
        /// </summary>
        public int RoleID
        {
            get
            {
                return this._RoleID;
            }
            set
            {
                if ((value == 0)) {
                    this._RoleID = value;
                }
                else
                    this._RoleID = value;
            }
        }

        /// <summary>
        /// Same pattern as RoleName: null passes through and is stored, so DevicePIN can read as
        /// null after an explicit null assignment.
        /// </summary>
        public string DevicePIN
        {
            get
            {
                return this._DevicePIN;
            }
            set
            {
                if ((value == null))
                    this._DevicePIN = value;
                else
                    this._DevicePIN = value;
            }
        }

        /// <summary>
        /// Null is stored as given here too, so code that reads FingerPrint must allow for null
        /// even though it starts as "".
        /// </summary>
        public string FingerPrint
        {
            get
            {
                return this._FingerPrint;
            }
            set
            {
                if ((value == null))
                    this._FingerPrint = value;
                else
                    this._FingerPrint = value;
            }
        }

        

        /// <summary>
        /// A null assignment is replaced by string.Empty. For example, deserializing a missing or
        /// null UserName leaves "" here, so a later .Length or comparison never throws on null.
        /// </summary>
        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                if ((value == null)) {
                   this._UserName = string.Empty;
                }
                else
                    this._UserName = value;
            }
        }

        /// <summary>
        /// Null becomes "", so an empty Password and a missing one cannot be told apart after
        /// assignment.
        /// </summary>
        public string Password
        {
            get
            {
                return this._Password;
            }
            set
            {
                if ((value == null))
                {
                    this._Password = string.Empty;
                }
                else
                    this._Password = value;
            }
        }

        public string FirstName
        {
            get
            {
                return this._FirstName;
            }
            set 
            {
                if ((value == null))
                {
                    this._FirstName = string.Empty;
                }
                else
                    this._FirstName = value;
            }
        }
       
        /// <summary>
        /// Like the other name parts, null becomes "", so joining FirstName, MiddleName and
        /// LastName never inserts the text of a null.
        /// </summary>
        public string MiddleName
        {
            get
            {
                return this._MiddleName;
            }
            set
            {
                if ((value == null))
                {
                    this._MiddleName = string.Empty;
                }
                else
                    this._MiddleName = value;
            }
        }
        
        public string LastName
        {
            get
            {
                return this._LastName;
            }
            set
            {
                if ((value == null))
                {
                    this._LastName = string.Empty;
                }
                else
                    this._LastName = value;
            }
        }
      
        public string Address
        {
            get
            {
                return this._Address;
            }
            set
            {
                if ((value == null))
                {
                    this._Address = string.Empty;
                }
                else
                    this._Address = value;
            }
        }

        public string EmailId
        {
            get
            {
                return this._EmailId;
            }
            set
            {
                if ((value == null))
                {
                    this._EmailId = string.Empty;
                }
                else
                    this._EmailId = value;
            }
        }

        /// <summary>
        /// CreatedBy and ModifiedBy are strings here, while the modifier classes below use int? for
        /// fields of the same name, so values cannot be copied across without conversion.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return this._CreatedBy;
            }
            set
            {
                if ((value == null))
                {
                    this._CreatedBy = string.Empty;
                }
                else
                    this._CreatedBy = value;
            }
        }

       
        public string ModifiedBy
        {
            get
            {
                return this._ModifiedBy;
            }
            set
            {
                if ((value == null))
                {
                    this._ModifiedBy = string.Empty;
                }
                else
                    this._ModifiedBy = value;
            }
        }

        /// <summary>
        /// MerchantId and Parent_MerchantId are independent strings; nothing here keeps them
        /// consistent or checks that either is non-empty.
        /// </summary>
        public string MerchantId
        {
            get
            {
                return this._MerchantId;
            }
            set
            {
                if ((value == null))
                {
                    this._MerchantId = string.Empty;
                }
                else
                    this._MerchantId = value;
            }
        }
     
        public string Parent_MerchantId
        {
            get
            {
                return this._Parent_MerchantId;
            }
            set
            {
                if ((value == null))
                {
                    this._Parent_MerchantId = string.Empty;
                }
                else
                    this._Parent_MerchantId = value;
            }
        }

        /// <summary>
        /// Auto-property without a backing field, so it defaults to false and has no null handling.
        /// </summary>
        public bool IsActive { get; set; }

        public string MerchantZipCode
        {
            get
            {
                return this._MerchantZipCode;
            }
            set
            {
                if ((value == null))
                {
                    this._MerchantZipCode = string.Empty;
                }
                else
                    this._MerchantZipCode = value;
            }
        }
       
      
        public string CountryCode
        {
            get
            {
                return this._CountryCode;
            }
            set
            {
                if ((value == null))
                {
                    this._CountryCode = string.Empty;
                }
                else
                    this._CountryCode = value;
            }
        }
    
        public string PhoneNumber
        {
            get
            {
                return this._PhoneNumber;
            }
            set
            {
                if ((value == null))
                {
                    this._PhoneNumber = string.Empty;
                }
                else
                    this._PhoneNumber = value;
            }
        }
      
        public string DeviceUUID
        {
            get
            {
                return this._DeviceUUID;
            }
            set
            {
                if ((value == null))
                {
                    this._DeviceUUID = string.Empty;
                }
                else
                    this._DeviceUUID = value;
            }
        }

        
        /// <summary>
        /// A false value takes the first branch and true takes the second, and both end with the
        /// field equal to value, so this behaves as a plain assignment.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                return this._IsAdmin;
            }
            set
            {
                if ((value == false))
                {
                    this._IsAdmin = false;
                }
                else
                    this._IsAdmin = value;
            }
        }

      
        public bool IsOwner
        {
            get
            {
                return this._IsOwner;
            }
            set
            {
                if ((value == false))
                {
                    this._IsOwner = false;
                }
                else
                    this._IsOwner = value;
            }
        }

        
        /// <summary>
        /// Timestamps are held as strings with null mapped to ""; no parsing or format check
        /// happens here, so the text is whatever the producer supplied.
        /// </summary>
        public string CreatedOn
        {
            get
            {
                return this._CreatedOn;
            }
            set
            {
                if ((value == null))
                {
                    this._CreatedOn = string.Empty;
                }
                else
                    this._CreatedOn = value;
            }
        }

       
        public string ModifiedOn
        {
            get
            {
                return this._ModifiedOn;
            }
            set
            {
                if ((value == null))
                {
                    this._ModifiedOn = string.Empty;
                }
                else
                    this._ModifiedOn = value;
            }
        }

       
        /// <summary>
        /// Every value, including 0, is stored unchanged; 0 is also the default when the setter is
        /// never called.
        /// </summary>
        public int ParentUserId
        {
            get
            {
                return this._ParentUserId;
            }
            set
            {
                if ((value == 0))
                {
                    this._ParentUserId = value;
                }
                else
                    this._ParentUserId = value;
            }
        }

        /// <summary>
        /// The setter compares against 0D exactly, but both branches store value, so 0.0, negative
        /// and fractional amounts are all kept as given. Being double, sums of these totals can
        /// pick up binary rounding, for example 0.1 + 0.2 reads back as 0.30000000000000004.
        /// </summary>
        private double _TotalCashSale;
        public double TotalCashSale
        {
            get
            {
                return this._TotalCashSale;
            }
            set
            {
                if ((value == 0D))
                {
                    this._TotalCashSale = value;
                }
                else
                    this._TotalCashSale = value;
            }
        }

        /// <summary>
        /// Same pass-through setter as TotalCashSale; there is no rule here tying submitted cash to
        /// the sale total.
        /// </summary>
        private double _TotalSubmittedCash;
        public double TotalSubmittedCash
        {
            get
            {
                return this._TotalSubmittedCash;
            }
            set
            {
                if ((value == 0D))
                {
                    this._TotalSubmittedCash = value;
                }
                else
                    this._TotalSubmittedCash = value;
            }
        }


        /// <summary>
        /// Unlike the backed string fields above, this auto-property starts as null and keeps null
        /// if assigned.
        /// </summary>
        public string LastCashSubmittedDate { get; set; }
        /// <summary>
        /// These totals and counts default to 0 and accept any value; nothing here derives
        /// TotalCash from TotalCashSale or TotalSubmittedCash.
        /// </summary>
        public double TotalCheck { get; set; }
        public double TotalTipOnCard { get; set; }
        public double TotalCash { get; set; }
        public int NoOfChecks { get; set; }
        public bool IsSubUser { get; set; }
    }

    /// <summary>
    /// One row of a user's login history; every field starts as "" and a null assignment is turned
    /// back into "".
    /// </summary>
    public class MobileUserLoginHistoryResponseData
    {
        private string _UserName = string.Empty;
        private string _LoggedinDateTime = string.Empty;
        private string _DeviceName = string.Empty;
        private string _DeviceVersion = string.Empty;
        private string _APPVersion = string.Empty;

       
        public string UserName
        {
            get
            {
                return this._UserName;
            }
            set
            {
                if ((value == null))
                    this._UserName = string.Empty;
                else
                    this._UserName = value;
            }
        }

        
        /// <summary>
        /// The login time is kept as text, so sorting these rows by this property sorts strings,
        /// not dates.
        /// </summary>
        public string LoggedinDateTime
        {
            get
            {
                return this._LoggedinDateTime;
            }
            set
            {
                if ((value == null))
                    this._LoggedinDateTime = string.Empty;
                else
                    this._LoggedinDateTime = value;
            }
        }

        
        public string DeviceName
        {
            get
            {
                return this._DeviceName;
            }
            set
            {
                if ((value == null))
                    this._DeviceName = string.Empty;
                else
                    this._DeviceName = value;
            }
        }
       
        public string DeviceVersion
        {
            get
            {
                return this._DeviceVersion;
            }
            set
            {
                if ((value == null))
                    this._DeviceVersion = string.Empty;
                else
                    this._DeviceVersion = value;
            }
        }
        
        public string APPVersion
        {
            get
            {
                return this._APPVersion;
            }
            set
            {
                if ((value == null))
                    this._APPVersion = string.Empty;
                else
                    this._APPVersion = value;
            }
        }
    }

    /// <summary>
    /// Minimal row pairing a modifier's name and id with its current stock count.
    /// </summary>
    public class ModifierNotificationList
    {
        public string ModifierName { get; set; }
        public int CurrentStockCount { get; set; }
        public long ID { get; set; }
    }

    /// <summary>
    /// Modifier record used both as a request and inside responses. The nullable ints let a missing
    /// group, quantity or reorder level arrive as null instead of 0, while Price is a non-nullable
    /// double and reads 0 when absent.
    /// </summary>
    public class ModifierRequest
    {
        public long ModifierID { get; set; }
        public string ModifierName { get; set; }
        /// <summary>
        /// Nullable here, whereas ModifierGroupRequest.ModifierGroupID is a plain int and
        /// ModifierGroup.id is a plain int, so copying between them needs a null check.
        /// </summary>
        public int? ModifierGroupID { get; set; }
        public double Price { get; set; }
        public int? Quantity { get; set; }
        public int? StockQuantity { get; set; }
        public int? ReOrder_Qty { get; set; }
        public bool IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public string LoggedInUserName { get; set; }
        public string StartDateTime { get; set; }
        public bool IsRetail { get; set; }
        /// <summary>
        /// AmountAfterDiscount and Discount are both nullable and independent; no code here
        /// computes one from Price and the other.
        /// </summary>
        public double? AmountAfterDiscount { get; set; }
        public double? Discount { get; set; }
        public bool CashDiscountEnable { get; set; }
        public int ParentUserId { get; set; }
    }

    /// <summary>
    /// Envelope whose strings are auto-properties, so Message, StatusCode and Status can be null,
    /// unlike the envelopes with backing fields further down.
    /// </summary>
    public class ModifierResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<ModifierRequest> ResponseData { get; set; }
    }

    /// <summary>
    /// Modifier group returned to the app; the modifiers list is null until assigned, so callers
    /// iterating it must check for null first.
    /// </summary>
    public class ModifierGroup
    {
        public int id { get; set; }
        public string ModifierGroupName { get; set; }
        public bool IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public List<ModifierRequest> modifiers { get; set; }
        /// <summary>
        /// Maximum and Minimum are optional limits; nothing here checks that Minimum is not greater
        /// than Maximum or that the modifiers count falls between them.
        /// </summary>
        public int? Maximum { get; set; }
        public int? Minimum { get; set; }
    }

    public class ModifierGroupResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<ModifierGroup> ResponseData { get; set; }
    }

    /// <summary>
    /// Request counterpart of ModifierGroup with a non-nullable group id, so an omitted id
    /// deserializes as 0.
    /// </summary>
    public class ModifierGroupRequest
    {
        public int ModifierGroupID { get; set; }
        public string ModifierGroupName { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public List<ModifierRequest> modifiers { get; set; }
        public int? Maximum { get; set; }
        public int? Minimum { get; set; }
        public string StartDateTime { get; set; }
        public bool IsRetail { get; set; }
        public int ParentUserId { get; set; }
    }

    /// <summary>
    /// One module permission row; IsAllow defaults to false, so a row built without it reads as not
    /// allowed.
    /// </summary>
    public class ModuleDetail
    {
        public int ModuleID { get; set; }
        public string ModuleName { get; set; }
        public string ModuleGroupName { get; set; }
        public bool IsAllow { get; set; }
        public int? ModuleGroupId { get; set; }
        
    }

    /// <summary>
    /// Request carrying device details, an amount and two image strings. Amount is decimal, unlike
    /// the double amounts in most classes here.
    /// </summary>
    public class MRDCDetailRequest
    {
        public int UserId { get; set; }

        public string PhoneKey { get; set; }

        public string AppBundleId { get; set; }

        public string AppVersion { get; set; }

        public string DeviceModel { get; set; }

        public string DeviceSystemName { get; set; }

        public string DeviceSystemVersion { get; set; }

        public string Vendor { get; set; }

        public decimal Amount { get; set; }

        public string FrontImage { get; set; }

        public string RearImage { get; set; }
    }

    /// <summary>
    /// Message with a category that can be turned into class-name strings for display.
    /// </summary>
    public class Notification
    {
        /// <summary>
        /// The Types enum is declared elsewhere; the two methods below handle four of its members:
        /// Success, Error, Warning and Info.
        /// </summary>
        public Types Type { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Builds the result by appending a suffix to the fixed prefix. For example, Type Error
        /// gives "alert-danger" and Info gives "alert-info".
        /// </summary>
        public string GetAlertType()
        {
            string option = "alert-";
            switch (Type)
            {
                // Success maps to "success", but Error maps to "danger" rather than "error", so
                // the suffix is not always the enum name lower-cased.
                case Types.Success:
                    option += "success";
                    break;
                case Types.Error:
                    option += "danger";
                    break;
                case Types.Warning:
                    option += "warning";
                    break;
                case Types.Info:
                    option += "info";
                    break;
                // Any other Type value appends nothing, so the method returns the bare prefix
                // "alert-".
                default:
                    break;
            }
            return option;
        }

        /// <summary>
        /// Same switch shape as GetAlertType with a different prefix. For example, Warning gives
        /// "fa fa-exclamation-triangle" and Success gives "fa fa-check".
        /// </summary>
        public string GetIcon()
        {
            string icon = "fa fa-";
            switch (Type)
            {
                case Types.Success:
                    icon += "check";
                    break;
                case Types.Error:
                    icon += "exclamation-circle";
                    break;
                case Types.Warning:
                    icon += "exclamation-triangle";
                    break;
                case Types.Info:
                    icon += "bell";
                    break;
                // An unlisted Type returns just "fa fa-", so adding a Types member needs a case
                // here and in GetAlertType to get a full class name.
                default:
                    break;
            }
            return icon;
        }
    }

    /// <summary>
    /// Request for notification-mail settings; every string field starts as "" and is
    /// null-normalized.
    /// </summary>
    public class NotificationMailRequest
    {
        private string _EmailId = string.Empty;
        private string _MerchantId = string.Empty;
        /// <summary>
        /// Nullable bool that starts as false rather than null.
        /// </summary>
        private bool? _IsNotifcation = false;
        private bool _IsSubuser;
        private string _LoggedInUserName = string.Empty;
        private string _Language = string.Empty;


        
        public string EmailId
        {
            get
            {
                return this._EmailId;
            }
            set
            {
                if ((value == null))
                    this._EmailId = string.Empty;
                else
                    this._EmailId = value;
            }
        }

       
        public string MerchantId
        {
            get
            {
                return this._MerchantId;
            }
            set
            {
                if ((value == null))
                    this._MerchantId = string.Empty;
                else
                    this._MerchantId = value;
            }
        }

        
        /// <summary>
        /// A null assignment is stored as false, so after construction this property never returns
        /// null even though its type allows it.
        /// </summary>
        public bool? IsNotifcation
        {
            get
            {
                return this._IsNotifcation;
            }
            set
            {
                if ((value == null))
                    this._IsNotifcation = false;
                else
                    this._IsNotifcation = value;
            }
        }

        
        /// <summary>
        /// Both branches store the incoming value, so this acts as a plain bool assignment.
        /// </summary>
        public bool IsSubuser
        {
            get
            {
                return this._IsSubuser;
            }
            set
            {
                if ((value == false))
                    this._IsSubuser = false;
                else
                    this._IsSubuser = value;
            }
        }

        public string LoggedInUserName
        {
            get
            {
                return this._LoggedInUserName;
            }
            set
            {
                if ((value == null))
                    this._LoggedInUserName = string.Empty;
                else
                    this._LoggedInUserName = value;
            }
        }

       
        public string Language
        {
            get
            {
                return this._Language;
            }
            set
            {
                if ((value == null))
                    this._Language = string.Empty;
                else
                    this._Language = value;
            }
        }

        /// <summary>
        /// Auto-property that defaults to 0.
        /// </summary>
        public int ParentUserId { get; set; }
    }

    /// <summary>
    /// Response envelope whose payload is the request type itself, so ResponseData carries a
    /// NotificationMailRequest back to the caller.
    /// </summary>
    public class NotificationMailResponse
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;

        
        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((value == null))
                    this._Status = string.Empty;
                else
                    this._Status = value;
            }
        }

        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if ((value == null))
                    this._StatusCode = string.Empty;
                else
                    this._StatusCode = value;
            }
        }

       
        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if ((value == null))
                    this._Message = string.Empty;
                else
                    this._Message = value;
            }
        }

        /// <summary>
        /// Not null-normalized; it stays null unless set.
        /// </summary>
        public NotificationMailRequest ResponseData { get; set; }
    }

    /// <summary>
    /// One discount line on an order. Price and Amount are separate nullable decimals with no
    /// relation enforced here, and DollarOrPercent is a single bool flag, so readers must know
    /// which value it uses for which mode.
    /// </summary>
    public class OrderDiscount
    {
        public int ID { get; set; }
        public string Discount { get; set; }
        public decimal? Price { get; set; }
        public int? DiscountID { get; set; }
        public int? InvoiceId { get; set; }
        public decimal? Amount { get; set; }
        public bool DollarOrPercent { get; set; }
        public bool CustomDiscount { get; set; }
    }

    /// <summary>
    /// Void request identifying the order by invoice number, receipt number, system trace and
    /// AchId; all fields are auto-properties, so the strings can arrive null.
    /// </summary>
    public class OrderVoidRequest
    {
        public string InvoiceNumber { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsRetail { get; set; }
        public string ReceiptNumber { get; set; }
        public string SystemTrace { get; set; }
        public long AchId { get; set; }
        public string DeviceType { get; set; }
        public int ParentUserId { get; set; }
        public int SubUserId { get; set; }
    }

    /// <summary>
    /// Void result envelope; Status, StatusCode, Message and PaymentStatus are null-normalized to
    /// "".
    /// </summary>
    public class OrderVoidResponse
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        private string _PaymentStatus = string.Empty;        

        
        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((value == null))
                    this._Status = string.Empty;
                else
                    this._Status = value;
            }
        }

        
        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if ((value == null))
                    this._StatusCode = string.Empty;
                else
                    this._StatusCode = value;
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if ((value == null))
                    this._Message = string.Empty;
                else
                    this._Message = value;
            }
        }

        /// <summary>
        /// Auto-property, so unlike the other strings in this class it can be null.
        /// </summary>
        public string InvoiceNumber { get; set; }

       
        public string PaymentStatus
        {
            get
            {
                return this._PaymentStatus;
            }
            set
            {
                if ((value == null))
                    this._PaymentStatus = string.Empty;
                else
                    this._PaymentStatus = value;
            }
        }
    }

    /// <summary>
    /// Flat payment record with card, bank-account, refund, split and tip data. Money is spread
    /// across decimal? and double members, so any arithmetic across them needs explicit conversion.
    /// </summary>
    public class PaymentDetail
    {
        public long ID { get; set; }
        public string OrderNumber { get; set; }
        public string TenderType { get; set; }
        public decimal? PaidAmount { get; set; }
        public string CreatedDate { get; set; }
        public string AutoCloseDateTime { get; set; }
        /// <summary>
        /// CreatedOn is an int? while CreatedDate is a string; the two are separate properties and
        /// nothing here converts one into the other.
        /// </summary>
        public int? CreatedOn { get; set; }
        public double AmountChanges { get; set; }
        public double AmountTender { get; set; }
        public string AccNum { get; set; }
        public string RoutingNumber { get; set; }
        public string CardNumber { get; set; }
        public string MaskedCardNumber { get; set; }
        public string AID { get; set; }
        public string AuthCode { get; set; }
        public int IVULotoID { get; set; }
        public string Controlnumber { get; set; }
        public int SystemTrace { get; set; }
        public decimal? RefundAmount { get; set; }
        public string RefundPaymentMode { get; set; }
        public string ActualCardType { get; set; }
        public string CardIssuer { get; set; }
        public string ReceiptNumber { get; set; }
        public string ReceiptURL { get; set; }
        public string ReceiptShortedUrl { get; set; }
        public string PaymentMode { get; set; }
        public string PaymentStatus { get; set; }
        /// <summary>
        /// ACH_Status and AchStatus are two independent properties, as are ReceiptShortedUrl and
        /// ReceiptShortUrl further down; setting one does not set the other.
        /// </summary>
        public string ACH_Status { get; set; }
        public string AchStatus { get; set; }
        public string Reasonmsg { get; set; }
        public string StatusCode { get; set; }
        public double TipAmount { get; set; }
        public decimal? OrderDiscount { get; set; }
        public double? TaxAmount { get; set; }
        public string ItemIds { get; set; }
        public string OrderType { get; set; }
        public string SplitItemIds { get; set; }
        public string TypeOfRecord { get; set; }
        /// <summary>
        /// SplitItems and SplitOrderDiscount are declared elsewhere; both lists are null until
        /// assigned.
        /// </summary>
        public List<SplitItems> SplitItems { get; set; }
        public double? PaidODAmount { get; set; }
        public double? PaidTaxAmount { get; set; }
        public double? PaidSubtotalAmount { get; set; }
        public List<SplitOrderDiscount> SplitOrderDiscounts { get; set; }
        public string ItemReference { get; set; }
        public string ReferenceNumber { get; set; }
        public string AccountType { get; set; }
        public string TransactionNumber { get; set; }
        public long AchId { get; set; }
        /// <summary>
        /// Kept as a string even though the name suggests a count, so no numeric range is enforced
        /// here.
        /// </summary>
        public string leftDisputedDays { get; set; }
        public bool? IsRefundedByAmount { get; set; }
        public string ReceiptShortUrl { get; set; }
        public bool? IsTipAdjusted { get; set; }
        public bool IsSubUser { get; set; }
        public int Parent_UserID { get; set; }
        public bool IsCaptured { get; set; }
        public string EmployeeName { get; set; }
        public int PinFlag { get; set; }
        public bool? IsPinlessDebit { get; set; }
        public bool? IsSignatureDebit { get; set; }
        public string AcquirerRefData { get; set; }
        public string Type { get; set; }
        public string ControlNoSymbol { get; set; }
    }

    /// <summary>
    /// Payment request carrying merchant, user, card number and a double Total.
    /// </summary>
    public class PaymentRequest
    {
        public string MerchantId { get; set; }
        public string UserName { get; set; }
        public string CardNumber { get; set; }
        public double Total { get; set; }
        public int ParentUserId { get; set; }
    }

    /// <summary>
    /// Payment result envelope; the three status strings are null-normalized, ResponseData is not.
    /// </summary>
    public class PaymentResponse
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;

        

        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((value == null))
                    this._Status = string.Empty;
                else
                    this._Status = value;
            }
        }

       
        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if ((value == null))
                    this._StatusCode = string.Empty;
                else
                    this._StatusCode = value;
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if ((value == null))
                    this._Message = string.Empty;
                else
                    this._Message = value;
            }
        }

        public PaymentResponseData ResponseData { get; set; }
    }

    /// <summary>
    /// Payment payload that echoes the request fields plus a duplicate flag.
    /// </summary>
    public class PaymentResponseData
    {
        public string MerchantId { get; set; }

        public string UserName { get; set; }

        public string CardNumber { get; set; }

        public double Total { get; set; }
        
        /// <summary>
        /// Defaults to false when the producer omits it.
        /// </summary>
        public bool IsDuplicateTransaction { get; set; }
    }

    /// <summary>
    /// One price-type option with optional audit fields stored as nullable ints and strings.
    /// </summary>
    public class PriceTypeDetails
    {
        public int PriceTypeID { get; set; }
        public string PriceType { get; set; }
        public bool? IsActive { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public int? ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
    }

    public class PriceTypeResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<PriceTypeDetails> ResponseData { get; set; }
    }

    /// <summary>
    /// Pairs an item id with a printed quantity; both default to 0.
    /// </summary>
    public class PrintedItem
    {
        public int ItemId { get; set; }
        public int PrintedItemQuamtity { get; set; }
    }

    /// <summary>
    /// Despite the name, this carries only the status triple and no payload; all three strings are
    /// null-normalized.
    /// </summary>
    public class PrintedItemResponseData
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
       

        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((value == null))
                    this._Status = string.Empty;
                else
                    this._Status = value;
            }
        }

       
        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if ((value == null))
                    this._StatusCode = string.Empty;
                else
                    this._StatusCode = value;
            }
        }

        
        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if ((value == null))
                    this._Message = string.Empty;
                else
                    this._Message = value;
            }
        }
    }

    /// <summary>
    /// Small holder for a user name, email and id.
    /// </summary>
    public class PropUserName
    {
        public string UserName { get; set; }
        public string EmailID { get; set; }
        public int UserID { get; set; }
    }

    /// <summary>
    /// Envelope wrapping a list of QuestionResponse; the list itself is not null-normalized.
    /// </summary>
    public class QuestionListResponse
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;

        

        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((value == null))
                    this._Status = string.Empty;
                else
                    this._Status = value;
            }
        }

        
        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if ((value == null))
                    this._StatusCode = string.Empty;
                else
                    this._StatusCode = value;
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if ((value == null))
                    this._Message = string.Empty;
                else
                    this._Message = value;
            }
        }

        public List<QuestionResponse> ResponseData { get; set; }
    }

    /// <summary>
    /// One question record whose setters replace nulls with defaults instead of storing them.
    /// </summary>
    public class QuestionResponse
    {
  
        private int _Id;
       
        /// <summary>
        /// 0 takes the first branch and stores 0, and any other value is stored unchanged, so the
        /// net effect is a plain assignment.
        /// </summary>
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((value == 0))
                    this._Id = 0;
                else
                    this._Id = value;
            }
        }

        private string _Question = string.Empty;
        
        public string Question
        {
            get
            {
                return this._Question;
            }
            set
            {
                if ((value == null))
                    this._Question = string.Empty;
                else
                    this._Question = value;
            }
        }

        /// <summary>
        /// Starts as false and maps a null assignment back to false, so IsActive never reads null.
        /// </summary>
        private Nullable<bool> _IsActive = false;        
        public bool? IsActive
        {
            get
            {
                return this._IsActive;
            }
            set
            {
                if ((value == null))
                    this._IsActive = false;
                else
                    this._IsActive = value;
            }
        }

        /// <summary>
        /// Initialized with the local DateTime.Now at construction, so an object built but never
        /// given a date reads its creation time rather than null.
        /// </summary>
        private Nullable<System.DateTime> _CreatedDate = System.DateTime.Now;        
        public System.Nullable<System.DateTime> CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                // A null assignment stamps the current local time at the moment of the set, which
                // can differ from the construction time stored by the initializer.
                if ((value == null))
                    this._CreatedDate = System.DateTime.Now;
                else
                    this._CreatedDate = value;
            }
        }
    }

    /// <summary>
    /// Envelope like QuestionListResponse but holding a single QuestionResponse instead of a list.
    /// </summary>
    public class RandomQuestionResponse
    {

        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;



        public string Status
        {
            get
            {
                return this._Status;
            }
            set
            {
                if ((value == null))
                    this._Status = string.Empty;
                else
                    this._Status = value;
            }
        }


        public string StatusCode
        {
            get
            {
                return this._StatusCode;
            }
            set
            {
                if ((value == null))
                    this._StatusCode = string.Empty;
                else
                    this._StatusCode = value;
            }
        }

        public string Message
        {
            get
            {
                return this._Message;
            }
            set
            {
                if ((value == null))
                    this._Message = string.Empty;
                else
                    this._Message = value;
            }
        }

        public QuestionResponse ResponseData { get; set; }
    }

    /// <summary>
    /// Stored receipt layout settings per merchant: header and footer text, address lines and
    /// on/off flags for receipt sections. Unlike most classes here, its create and modify times are
    /// DateTime? rather than strings.
    /// </summary>
    public class ReceiptConfigurationDetail
    {

        public int RecConfigId { get; set; }
        public string MerchantID { get; set; }
        public bool IsReviewGenerationEnable { get; set; }
        public string LoggedInUserName { get; set; }
        public string BusinessName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public int UserID { get; set; }
        public string CustomHeaderText { get; set; }
        public bool IsOrderNoteEnable { get; set; }
        public bool IsCashierNameEnable { get; set; }
        public bool IsLineItemsEnable { get; set; }
        /// <summary>
        /// Modifiers is a string while the other section options are bools; its format is not
        /// defined in this class.
        /// </summary>
        public string Modifiers { get; set; }
        public bool IsModifierGroupNamesEnable { get; set; }
        public bool IsGroupItemsByGuestEnable { get; set; }
        public string CustomFooterText { get; set; }
        public bool IsOnlineReceiptURLEnable { get; set; }
        public bool IsBarcodeEnable { get; set; }
        public bool IsCustomerInformationEnable { get; set; }
        public bool IsAddSpaceReceiptsEnable { get; set; }
        public bool IsReceiptLogoFlagEnable { get; set; }
        public string ReceiptLogoPath { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? Modifydate { get; set; }

        
    }

    /// <summary>
    /// Request to save receipt settings, mirroring ReceiptConfigurationDetail without the id and
    /// timestamps and adding ParentUserId.
    /// </summary>
    public class ReceiptConfigurationRequest
    {
        public string MerchantID { get; set; }
        public string LoggedInUserName { get; set; }
        public string BusinessName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public int ParentUserId { get; set; }

        /// <summary>
        /// This class has two similarly named review flags, here and IsReveiwGenerationEnamble
        /// below, and the detail class uses IsReviewGenerationEnable. These are three distinct
        /// names and nothing shown maps one onto another, so any code that copies a request into a
        /// detail decides which one it reads.
        /// </summary>
        public bool IsReveiwGenerationEnable { get; set; }
        public int UserID { get; set; }
        public string CustomHeaderText { get; set; }
        public bool IsOrderNoteEnable { get; set; }
        public bool IsCashierNameEnable { get; set; }
        public bool IsLineItemsEnable { get; set; }
        public string Modifiers { get; set; }
        public bool IsModifierGroupNamesEnable { get; set; }
        public bool IsGroupItemsByGuestEnable { get; set; }
        public string CustomFooterText { get; set; }
        public bool IsOnlineReceiptURLEnable { get; set; }
        public bool IsBarcodeEnable { get; set; }
        public bool IsCustomerInformationEnable { get; set; }
        public bool IsAddSpaceReceiptsEnable { get; set; }
        public bool IsReveiwGenerationEnamble { get; set; }
        public string ReceiptLogoPath { get; set; }
        /// <summary>
        /// Flag that pairs with ReceiptLogoPath; nothing here requires a path when the flag is
        /// true.
        /// </summary>
        public bool IsReceiptLogoFlagEnable { get; set; }
    }
}
