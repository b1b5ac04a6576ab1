/*
 * Carries the user, merchant and settings data returned after a device PIN login. Most identity
 * strings start empty and replace an assigned null with empty. The nullable user IDs start at zero
 * and replace null with zero, so those can be read without null checks. RoleID and the flag
 * properties go through setters whose branches store the same value, so they act as plain
 * properties. The remaining members are auto-properties that keep null or default values.
 */
namespace MobileApp.Model
{
    public class DevicePinLoginResponseData
    {
        private string _EmailId = string.Empty;
        public string EmailId { get { return _EmailId; } set { if (value == null) { this._EmailId = string.Empty; } else { this._EmailId = value; } } }
        private int? _UserId = 0;
        /// <summary>
        /// Declared int? but the getter never returns null: the field starts at 0 and an assigned
        /// null is stored as 0, so setting null and then reading gives 0. Parent_UserId below works
        /// the same way.
        /// </summary>
        public int? UserId { get { return _UserId; } set { if (!value.HasValue) { this._UserId = 0; } else { this._UserId = value; } } }
        private string _UserName = string.Empty;
        public string UserName { get { return _UserName; } set { if (value == null) { this._UserName = string.Empty; } else { this._UserName = value; } } }
        private string _DeviceUUID = string.Empty;
        public string DeviceUUID { get { return _DeviceUUID; } set { if (value == null) { this._DeviceUUID = string.Empty; } else { this._DeviceUUID = value; } } }
        private string _DevicePIN = "0000";
        /// <summary>
        /// Starts as "0000", but unlike the other strings an assigned null is stored unchanged, so
        /// DevicePIN can read back null once null has been set.
        /// </summary>
        public string DevicePIN { get { return _DevicePIN; } set { if (value == null) { this._DevicePIN = value; } else { this._DevicePIN = value; } } }
        private int? _Parent_UserId = 0;
        public int? Parent_UserId { get { return _Parent_UserId; } set { if (!value.HasValue) { this._Parent_UserId = 0; } else { this._Parent_UserId = value; } } }
        private int _RoleID = 0;
        /// <summary>
        /// Both branches store the incoming value, so RoleID behaves as a plain int with a default
        /// of 0.
        /// </summary>
        public int RoleID { get { return _RoleID; } set { if (value == 0) { this._RoleID = value; } else { this._RoleID = value; } } }
        private string _FirstName = string.Empty;
        public string FirstName { get { return _FirstName; } set { if (value == null) { this._FirstName = string.Empty; } else { this._FirstName = value; } } }
        private string _LastName = string.Empty;
        public string LastName { get { return this._LastName; } set { if (value == null) { this._LastName = string.Empty; } else { this._LastName = value; } } }
        private bool _IsAdmin;
        /// <summary>
        /// Whether the value is false or true, the assigned value is stored. The flags from here to
        /// IsPinGenerate default to false and hold whatever is set.
        /// </summary>
        public bool IsAdmin { get { return _IsAdmin; } set { if (value == false) { this._IsAdmin = false; } else { this._IsAdmin = value; } } }
        private bool _IsOwner;
        public bool IsOwner { get { return this._IsOwner; } set { if (value == false) { this._IsOwner = value; } else { this._IsOwner = value; } } }
        private bool _IsSubUser;
        public bool IsSubUser { get { return _IsSubUser; } set { if (value == false) { this._IsSubUser = value; } else { this._IsSubUser = value; } } }
        private bool _IsActive;
        public bool IsActive { get { return this._IsActive; } set { if (value == false) { this._IsActive = value; } else { this._IsActive = value; } } }
        private bool _IsDevicePINVerified;
        public bool IsDevicePINVerified { get { return this._IsDevicePINVerified; } set { if (value == false) { this._IsDevicePINVerified = value; } else { this._IsDevicePINVerified = value; } } }
        private bool _IsPinGenerate;
        public bool IsPinGenerate { get { return this._IsPinGenerate; } set { if (value == false) { this._IsPinGenerate = value; } else { this._IsPinGenerate = value; } } }
        public string MerchantId { get; set; }
        public string UserMerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantMobileNumber { get; set; }
        public string MerchantEmailId { get; set; }
        /// <summary>
        /// Tip1 to Tip3 are plain ints defaulting to 0, and nothing here checks their range or
        /// relates them to TipName1 to TipName3.
        /// </summary>
        public int Tip1 { get; set; }
        public int Tip2 { get; set; }
        public int Tip3 { get; set; }
        public bool IsAllowTip { get; set; }
        public bool IsCardPayment { get; set; }
        public bool IsAchPayment { get; set; }
        public bool IsMrdcPaperAchPayment { get; set; }
        public bool IsCashPayment { get; set; }
        public bool IsGiftCardPayment { get; set; }
        public bool IsTipSuggestion { get; set; }
        private bool _IsReducedStateTax;
        /// <summary>
        /// Like the flags above, any assigned value is stored, so false stays false and true stays
        /// true.
        /// </summary>
        public bool IsReducedStateTax { get { return this._IsReducedStateTax; } set { if (value == false) { this._IsReducedStateTax = false; } else { this._IsReducedStateTax = value; } } }
        public string Token { get; set; }
        public bool IsRetail { get; set; }
        public string TipOn { get; set; }
        public string TipEntry { get; set; }
        public bool IsTipActive { get; set; }
        public string TipName1 { get; set; }
        public string TipName2 { get; set; }
        public string TipName3 { get; set; }
        /// <summary>
        /// Nested detail objects such as RolePermissionDetail, ReceiptConfigurationDetail and
        /// UserCashTrackRegisterDetails have no default and stay null until assigned.
        /// </summary>
        public RolePermissionDetail RolePermissionDetail { get; set; }
        public string LoggedInUserName { get; set; }
        public ReceiptConfigurationDetail ReceiptConfigurationDetail { get; set; }
        public string TerminalId { get; set; }
        public bool IsSevenPercentSuri { get; set; }
        public UserCashTrackRegisterDetails UserCashTrackRegisterDetails { get; set; }
        public bool IsReviewGenerationEnable { get; set; }
    }
}
