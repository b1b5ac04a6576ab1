/*
 * Carries the details of one digital gift card or coupon card: numbers and codes, location,
 * contact and merchant data, images, balance, time zone and discount terms. The earlier members
 * use backing fields whose setters turn null into a default, empty for strings and 0 for the
 * nullable IDs, so those never read back null. The later members are auto-properties with no such
 * guard. Nothing here validates or converts values; it only holds them.
 */
namespace MobileApp.Model
{
    public class DigitalGiftCardResponseData
    {
        private string _GiftCardNumber = string.Empty;
        public string GiftCardNumber { get { return _GiftCardNumber; } set { if (value == null) { this._GiftCardNumber = string.Empty; } else { this._GiftCardNumber = value; } } }
        private string _QRCode = string.Empty;
        public string QRCode { get { return _QRCode; } set { if (value == null) { this._QRCode = string.Empty; } else { this._QRCode = value; } } }
        private int? _PinNumber = 0;
        /// <summary>
        /// The getter never returns null: the field starts at 0 and an assigned null is stored as
        /// 0. UserId below follows the same rule.
        /// </summary>
        public int? PinNumber { get { return _PinNumber; } set { if (!value.HasValue) { this._PinNumber = 0; } else { this._PinNumber = value; } } }
        private string _RequestId = string.Empty;
        public string RequestId { get { return _RequestId; } set { if (value == null) { this._RequestId = string.Empty; } else { this._RequestId = value; } } }
        private string _ObjectId = string.Empty;
        /// <summary>
        /// ObjectID is backed by _ObjectId; the differing case affects only the names, not the
        /// behaviour.
        /// </summary>
        public string ObjectID { get { return _ObjectId; } set { if (value == null) { this._ObjectId = string.Empty; } else { this._ObjectId = value; } } }
        private string _Latitude = string.Empty;
        public string Latitude { get { return _Latitude; } set { if (value == null) { this._Latitude = string.Empty; } else { this._Latitude = value; } } }
        private string _Longitude = string.Empty;
        public string Longitude { get { return _Longitude; } set { if (value == null) { this._Longitude = string.Empty; } else { this._Longitude = value; } } }
        private string _MobileNumber = string.Empty;
        public string MobileNumber { get { return _MobileNumber; } set { if (value == null) { this._MobileNumber = string.Empty; } else { this._MobileNumber = value; } } }
        private string _EmailId = string.Empty;
        public string EmailId { get { return _EmailId; } set { if (value == null) { this._EmailId = string.Empty; } else { this._EmailId = value; } } }
        private string _MerchantId = string.Empty;
        public string MerchantId { get { return _MerchantId; } set { if (value == null) { this._MerchantId = string.Empty; } else { this._MerchantId = value; } } }
        private string _MerchantName = string.Empty;
        public string MerchantName { get { return _MerchantName; } set { if (value == null) { this._MerchantName = string.Empty; } else { this._MerchantName = value; } } }
        private string _CreatedBy = string.Empty;
        public string CreatedBy { get { return this._CreatedBy; } set { if (value == null) { this._CreatedBy = string.Empty; } else { this._CreatedBy = value; } } }
        private string _LogoImagePath = string.Empty;
        public string LogoImagePath { get { return this._LogoImagePath; } set { if (value == null) { this._LogoImagePath = string.Empty; } else { this._LogoImagePath = value; } } }
        private string _BackgroundImagePath = string.Empty;
        public string BackgroundImagePath { get { return this._BackgroundImagePath; } set { if (value == null) { this._BackgroundImagePath = string.Empty; } else { this._BackgroundImagePath = value; } } }
        private decimal _AvailableBalance;
        /// <summary>
        /// Assigning zero stores zero and any other value is stored as given, so this acts as a
        /// plain decimal that defaults to 0.
        /// </summary>
        public decimal AvailableBalance { get { return _AvailableBalance; } set { if (value == decimal.Zero) { this._AvailableBalance = decimal.Zero; } else { this._AvailableBalance = value; } } }
        private int? _UserId = 0;
        public int? UserId { get { return _UserId; } set { if (!value.HasValue) { this._UserId = 0; } else { this._UserId = value; } } }
        private string _IndustryTypes = string.Empty;
        public string IndustryTypes { get { return this._IndustryTypes; } set { if (value == null) { this._IndustryTypes = string.Empty; } else { this._IndustryTypes = value; } } }
        private string _TransactionType = string.Empty;
        public string TransactionType { get { return this._TransactionType; } set { if (value == null) { this._TransactionType = string.Empty; } else { this._TransactionType = value; } } }
        private int _TimeZoneId = 43;
        /// <summary>
        /// Starts at 43 and stores 43 again when 0 is assigned, so TimeZoneId never reads as 0.
        /// Setting 0 reads back 43, and setting 5 reads back 5.
        /// </summary>
        public int TimeZoneId { get { return this._TimeZoneId; } set { if (value == 0) { this._TimeZoneId = 43; } else { this._TimeZoneId = value; } } }
        private string _TimeZoneValue = string.Empty;
        public string TimeZoneValue { get { return this._TimeZoneValue; } set { if (value == null) { this._TimeZoneValue = string.Empty; } else { this._TimeZoneValue = value; } } }
        /// <summary>
        /// Cobranded
        /// </summary>
        public string AppleNotificationMsg { get; set; }
        public string WOMHeader { get; set; }
        public string WOMMessage { get; set; }
        /// <summary>
        /// The backing field is declared after the property, which C# allows. It still starts
        /// empty, and an assigned null is stored as empty.
        /// </summary>
        public string BusinessName { get { return this._BusinessName; } set { if (value == null) { this._BusinessName = string.Empty; } else { this._BusinessName = value; } } }
        private string _BusinessName = string.Empty;
        public string GiftCardBackGroundImage { get; set; }
        /// <summary>
        /// Nullable decimals let an absent assigned or order amount differ from zero, while
        /// MaxDiscount below is a plain decimal defaulting to 0.
        /// </summary>
        public decimal? AssignedAmount { get; set; }
        public decimal? OrderAmount { get; set; }
        /// <summary>
        /// IsPercentage, IsCouponCard and applicableOn are stored as given, and nothing here
        /// applies them to any amount.
        /// </summary>
        public bool IsPercentage { get; set; }
        public bool IsCouponCard { get; set; }
        public string applicableOn { get; set; }
        public string BgImageUrl { get; set; }
        public string LogoImageUrl { get; set; }
        /// <summary>
        /// StartDate and EndDate are plain strings; nothing here parses them or checks that one
        /// comes before the other.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public decimal MaxDiscount { get; set; }

    }
}
