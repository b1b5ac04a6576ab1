/*
 * Holds a merchant user's profile and settings: contact details and merchant ids, feature
 * switches, branding image paths, receipt header fields and tax rates. Most string properties wrap
 * a private field that starts empty and turns null into an empty string, so reading them never
 * yields null. The remaining auto-properties start null. Parent_UserId applies the same idea,
 * storing 0 in place of null.
 */
using System.Web;


namespace MobileApp.Model
{
    public class MerchantInfo
    {
        /// <summary>
        /// The backing fields start empty, so each wrapped property reads as an empty string even
        /// before any assignment.
        /// </summary>
        private string _FirstName = string.Empty;
        private string _MiddleName = string.Empty;
        private string _LastName = string.Empty;
        private string _Address = string.Empty;
        private string _EmailId = string.Empty;
        private string _PhoneNumber = string.Empty;
        private string _CountryCode = string.Empty;
        private string _MerchantName = string.Empty;
        private string _MerchantId = string.Empty;

        public int UserId { get; set; }
        /// <summary>
        /// Assigning null, as in FirstName = null, stores an empty string, so a later read returns
        /// "" rather than null.
        /// </summary>
        public string FirstName { get { return _FirstName; } set { if (value == null) { _FirstName = string.Empty; } else { _FirstName = value; } } }
        public string MiddleName { get { return _MiddleName; } set { if (value == null) { _MiddleName = string.Empty; } else { _MiddleName = value; } } }
        public string LastName { get { return _LastName; } set { if (value == null) { _LastName = string.Empty; } else { _LastName = value; } } }
        public string Address { get { return _Address; } set { if (value == null) { _Address = string.Empty; } else { _Address = value; } } }
        public string EmailId { get { return _EmailId; } set { if (value == null) { _EmailId = string.Empty; } else { _EmailId = value; } } }
        public string PhoneNumber { get { return _PhoneNumber; } set { if (value == null) { _PhoneNumber = string.Empty; } else { _PhoneNumber = value; } } }
        public string CountryCode { get { return _CountryCode; } set { if (value == null) { _CountryCode = string.Empty; } else { _CountryCode = value; } } }
        public string MerchantName { get { return _MerchantName; } set { if (value == null) { _MerchantName = string.Empty; } else { _MerchantName = value; } } }
        public string MerchantId { get { return _MerchantId; } set { if (value == null) { _MerchantId = string.Empty; } else { _MerchantId = value; } } }
        private bool _IsSubuser;
        /// <summary>
        /// Both branches of this setter store the incoming value, so it acts as a plain assignment,
        /// and the backing field defaults to false.
        /// </summary>
        public bool IsSubuser { get { return _IsSubuser; } set { if (value == false) { _IsSubuser = false; } else { _IsSubuser = value; } } }

        private bool _IsQrCodeEnable;
        /// <summary>
        /// This setter follows the IsSubuser pattern: false and true are each stored as given, and
        /// the field starts false.
        /// </summary>
        public bool IsQrCodeEnable { get { return _IsQrCodeEnable; } set { if (value == false) { _IsQrCodeEnable = false; } else { _IsQrCodeEnable = value; } } }
        private bool _IsOnlineReceiptUrlEnable;
        public bool IsOnlineReceiptUrlEnable { get { return _IsOnlineReceiptUrlEnable; } set { if (value == false) { _IsOnlineReceiptUrlEnable = false; } else { _IsOnlineReceiptUrlEnable = value; } } }
        private bool _IsCustomerInformationEnable;
        public bool IsCustomerInformationEnable { get { return _IsCustomerInformationEnable; } set { if (value == false) { _IsCustomerInformationEnable = false; } else { _IsCustomerInformationEnable = value; } } }
        private bool _IsModifierGroupNameEnable;
        public bool IsModifierGroupNameEnable { get { return _IsModifierGroupNameEnable; } set { if (value == false) { _IsModifierGroupNameEnable = false; } else { _IsModifierGroupNameEnable = value; } } }
        private bool _IsLinesItemEnable;
        public bool IsLinesItemEnable { get { return _IsLinesItemEnable; } set { if (value == false) { _IsLinesItemEnable = false; } else { _IsLinesItemEnable = value; } } }
        private bool _IsCaisherNameEnable;
        public bool IsCaisherNameEnable { get { return _IsCaisherNameEnable; } set { if (value == false) { _IsCaisherNameEnable = false; } else { _IsCaisherNameEnable = value; } } }
        private string _Parent_MerchantId = string.Empty;
        public string Parent_MerchantId { get { return _Parent_MerchantId; } set { if (value == null) { _Parent_MerchantId = string.Empty; } else { _Parent_MerchantId = value; } } }
                
        private string _TerminalId = string.Empty;
        public string TerminalId { get { return _TerminalId; } set { if (value == null) { _TerminalId = string.Empty; } else { _TerminalId = value; } } }
        /// <summary>
        /// IsNotification and AlternateEmailId are auto-properties without null handling, so
        /// AlternateEmailId reads null until it is set.
        /// </summary>
        public bool IsNotification { get; set; }
        public string AlternateEmailId { get; set; }
        private int? _Parent_UserId = 0;

        /// <summary>
        /// Although typed int?, this property never returns null. Null is stored as 0, so setting
        /// Parent_UserId = null and then reading it gives 0, the same as when no parent id was ever
        /// set.
        /// </summary>
        public int? Parent_UserId { get { return _Parent_UserId; } set { if (value == null) { _Parent_UserId = 0; } else { _Parent_UserId = value; } } }
        private string _BackgroundImagePath = string.Empty;
        private string _LogoImagePath = string.Empty;
        /// <summary>
        /// The image paths turn null into an empty string, so callers can test for an empty path
        /// without a null check.
        /// </summary>
        public string BackgroundImagePath { get { return _BackgroundImagePath; } set { if (value == null) { _BackgroundImagePath = string.Empty; } else { _BackgroundImagePath = value; } } }
        public string LogoImagePath { get { return _LogoImagePath; } set { if (value == null) { _LogoImagePath = string.Empty; } else { _LogoImagePath = value; } } }
        /// <summary>
        /// Being bool?, this reads as null when never set, which is distinct from false.
        /// </summary>
        public bool? IsBelviriaGo { get; set; }
        /// <summary>
        /// CardType, ControlNumber and MerchantZipCode are plain auto-properties and read null
        /// until assigned.
        /// </summary>
        public string CardType { get; set; }
        public string ControlNumber { get; set; }
        public string MerchantZipCode { get; set; }
        private string _UserFullName = string.Empty;
        /// <summary>
        /// UserFullName is wrapped like FirstName, so null becomes an empty string.
        /// </summary>
        public string UserFullName { get { return _UserFullName; } set { if (value == null) { _UserFullName = string.Empty; } else { _UserFullName = value; } } }
        public string MerchantTimeZone { get; set; }
        public string MerchantCategoryCode { get; set; }
        public string AutoHostTime { get; set; }
        public bool Is_AMEX_Processor { get; set; }
        public bool Is_AMEX_OptBlue { get; set; }
        public string Mstreet { get; set; }
        public string TapMerchantId { get; set; }



        /// <summary>
        /// The Rc-prefixed strings and ReceiptConfigurationLogoImagePath are plain auto-properties;
        /// unlike the wrapped fields above, they read null until set.
        /// </summary>
        public string RcBusinessName { get; set; }
        public string RcAddress { get; set; }
        public string RcCity { get; set; }
        public string RcState { get; set; }
        public string RcPostalCode { get; set; }
        public string RcPhoneNumber { get; set; }
        public string RcCustomerHeaderText { get; set; }
        public string RcCustomerFooterText { get; set; }
        public string RcModifier { get; set; }
        public bool IsAddSpace { get; set; }
        public string ReceiptConfigurationLogoImagePath { get; set; }


        /// <summary>
        /// The tax values are doubles that default to 0 and are stored as given, with no range
        /// check and no combining here.
        /// </summary>
        public double SaleTax { get; set; }
        public double MunicipalTax { get; set; }
        public double ServiceTax { get; set; }
        public double ReduceStateTax { get; set; }

        /// <summary>
        /// These two flags are plain bools that default to false.
        /// </summary>
        public bool IsTaxesEnables { get; set; }

        public bool IsOrderNoteEnables { get; set; }


    }
}
