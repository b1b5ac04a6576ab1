/*
 * Carries the reply to a login: a status envelope and, in UserLoginResponseData, the user's
 * profile, merchant, OTP, PIN and account flags. The guarded string properties swap null for an
 * empty string and the nullable ids swap null for 0, so readers seldom need null checks; DevicePIN
 * keeps null. Bool and RoleID setters store what they are given. The auto-properties, Language on
 * the envelope, ResponseData and the members at the end of the data class, carry no guard.
 */
using System.Collections.Generic;

namespace MobileApp.Model
{
    public class UserLoginResponse
    {
        /// <summary>
        /// These backing fields start as empty strings, so a fresh envelope reads "" for Status,
        /// StatusCode and Message.
        /// </summary>
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        /// <summary>
        /// Language on the envelope is an auto-property with no null guard, unlike the three status
        /// strings, so it reads null until set; the data object has its own guarded Language.
        /// </summary>
        public string Language { get; set; }
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // Example: Status = null stores "", so a call such as Status.Trim() works instead
                // of throwing NullReferenceException.
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }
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
                // StatusCode is a string, so any numeric comparison has to parse it first.
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }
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
                // Message follows the same rule, so showing it to the user never needs a null
                // check.
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }
                _Message = value;
            }
        }
        /// <summary>
        /// ResponseData has no guard and is null until set, so check it before reading the user's
        /// details.
        /// </summary>
        public UserLoginResponseData ResponseData { get; set; }
    }
    /// <summary>
    /// UserLoginResponseData holds the signed-in user's details; each guarded property pairs a
    /// private field with a setter that replaces null.
    /// </summary>
    public class UserLoginResponseData
    {
        private string _FirstName = string.Empty;
        private string _MiddleName = string.Empty;
        private string _MerchantName = string.Empty;
        private string _LastName = string.Empty;
        private string _Address = string.Empty;
        private string _EmailId = string.Empty;
        private string _MerchantId = string.Empty;
        /// <summary>
        /// The nullable ids start at 0, not null, and their setters turn null into 0, so their
        /// getters never return null.
        /// </summary>
        private int? _UserId = 0;
        private string _CountryCode = string.Empty;
        private string _PhoneNumber = string.Empty;
        private string _DeviceUUID = string.Empty;
        private string _OTP = string.Empty;
        /// <summary>
        /// The bool and int fields have no initializer and rely on the defaults of false and 0.
        /// </summary>
        private bool _IsAdmin;
        private bool _IsOwner;
        private bool _IsOTPVerified;
        private bool _IsOTPValidated;
        private bool _IsSubUser;
        private bool _IsActive;
        private string _Parent_MerchantId = string.Empty;
        private bool _IsEmailAdded;
        private bool _IsPhoneAdded;
        private string _Token = string.Empty;
        private string _Language = string.Empty;
        private string _AlternateMobileNumber = string.Empty;
        private string _AlternateEmailId = string.Empty;
        private string _UserName = string.Empty;
        private int? _Parent_UserId = 0;
        private int? _CompanyId = 0;
        private int? _EmployeeId = 0;
        private string _TimeSheetId = string.Empty;
        /// <summary>
        /// _DevicePIN starts as "" but, unlike the other strings, its setter does not replace null.
        /// </summary>
        private string _DevicePIN = string.Empty;
        private int _RoleID;
        private bool _IsDevicePINVerified;
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                // Example: FirstName = null stores "", so FirstName.Length then reads 0 instead of
                // throwing.
                if (value == null)
                {
                    _FirstName = string.Empty;
                    return;
                }
                _FirstName = value;
            }
        }
        public string MiddleName
        {
            get
            {
                return _MiddleName;
            }
            set
            {
                // A reply without a middle name leaves "", so test it with string.IsNullOrEmpty or
                // Length rather than against null alone.
                if (value == null)
                {
                    _MiddleName = string.Empty;
                    return;
                }
                _MiddleName = value;
            }
        }
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                // LastName = null stores "", in the same way as FirstName.
                if (value == null)
                {
                    _LastName = string.Empty;
                    return;
                }
                _LastName = value;
            }
        }
        public string MerchantName
        {
            get
            {
                return _MerchantName;
            }
            set
            {
                // MerchantName follows the same null-to-empty rule.
                if (value == null)
                {
                    _MerchantName = string.Empty;
                    return;
                }
                _MerchantName = value;
            }
        }
        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                // Address = null stores "", so it is safe to format or trim.
                if (value == null)
                {
                    _Address = string.Empty;
                    return;
                }
                _Address = value;
            }
        }
        public string EmailId
        {
            get
            {
                return _EmailId;
            }
            set
            {
                // EmailId reads "" when no address was given, so a missing email is an empty
                // string, not null.
                if (value == null)
                {
                    _EmailId = string.Empty;
                    return;
                }
                _EmailId = value;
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
                // MerchantId reads "" when no value or null was given; code that checks only for
                // null will treat it as present.
                if (value == null)
                {
                    _MerchantId = string.Empty;
                    return;
                }
                _MerchantId = value;
            }
        }
        public int? UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                // Example: UserId = null stores 0, so UserId.HasValue stays true and UserId.Value
                // is 0; a check for a missing user must test for 0, not null.
                if (value == null)
                {
                    _UserId = 0;
                    return;
                }
                _UserId = value;
            }
        }
        public bool IsAdmin
        {
            get
            {
                return _IsAdmin;
            }
            set
            {
                // The false branch and the fallthrough both store the value, so IsAdmin behaves as
                // a plain bool: false stores false and true stores true.
                if (value == false)
                {
                    _IsAdmin = false;
                    return;
                }
                _IsAdmin = value;
            }
        }
        public bool IsOwner
        {
            get
            {
                return _IsOwner;
            }
            set
            {
                // As with IsAdmin, both branches store the assigned value.
                if (value == false)
                {
                    _IsOwner = false;
                    return;
                }
                _IsOwner = value;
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
                // CountryCode is kept apart from PhoneNumber; each turns null into "" on its own.
                if (value == null)
                {
                    _CountryCode = string.Empty;
                    return;
                }
                _CountryCode = value;
            }
        }
        public string PhoneNumber
        {
            get
            {
                return _PhoneNumber;
            }
            set
            {
                // PhoneNumber = null stores "", so an empty string means no number was sent.
                if (value == null)
                {
                    _PhoneNumber = string.Empty;
                    return;
                }
                _PhoneNumber = value;
            }
        }
        public string DeviceUUID
        {
            get
            {
                return _DeviceUUID;
            }
            set
            {
                // DeviceUUID follows the same rule: null becomes "".
                if (value == null)
                {
                    _DeviceUUID = string.Empty;
                    return;
                }
                _DeviceUUID = value;
            }
        }
        public string OTP
        {
            get
            {
                return _OTP;
            }
            set
            {
                // OTP is a string, so a code with leading zeros keeps them; null becomes "".
                if (value == null)
                {
                    _OTP = string.Empty;
                    return;
                }
                _OTP = value;
            }
        }
        public bool IsOTPVerified
        {
            get
            {
                return _IsOTPVerified;
            }
            set
            {
                // IsOTPVerified and IsOTPValidated are separate flags, so setting one does not
                // change the other.
                if (value == false)
                {
                    _IsOTPVerified = false;
                    return;
                }
                _IsOTPVerified = value;
            }
        }
        public bool IsOTPValidated
        {
            get
            {
                return _IsOTPValidated;
            }
            set
            {
                // Both branches store the value, so IsOTPValidated keeps exactly what was
                // assigned.
                if (value == false)
                {
                    _IsOTPValidated = false;
                    return;
                }
                _IsOTPValidated = value;
            }
        }
        public bool IsSubUser
        {
            get
            {
                return _IsSubUser;
            }
            set
            {
                // IsSubUser stores the assigned value in both branches, like the other bools here.
                if (value == false)
                {
                    _IsSubUser = false;
                    return;
                }
                _IsSubUser = value;
            }
        }
        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                // Both branches store the value, so IsActive is a plain stored flag.
                if (value == false)
                {
                    _IsActive = false;
                    return;
                }
                _IsActive = value;
            }
        }
        public string Parent_MerchantId
        {
            get
            {
                return _Parent_MerchantId;
            }
            set
            {
                // Parent_MerchantId reads "" when absent, the same as MerchantId.
                if (value == null)
                {
                    _Parent_MerchantId = string.Empty;
                    return;
                }
                _Parent_MerchantId = value;
            }
        }
        public bool IsEmailAdded
        {
            get
            {
                return _IsEmailAdded;
            }
            set
            {
                // IsEmailAdded stores what it is given; false is the default when unset.
                if (value == false)
                {
                    _IsEmailAdded = false;
                    return;
                }
                _IsEmailAdded = value;
            }
        }
        public bool IsPhoneAdded
        {
            get
            {
                return _IsPhoneAdded;
            }
            set
            {
                // IsPhoneAdded works the same way as IsEmailAdded.
                if (value == false)
                {
                    _IsPhoneAdded = false;
                    return;
                }
                _IsPhoneAdded = value;
            }
        }
        public string Token
        {
            get
            {
                return _Token;
            }
            set
            {
                // Token reads "" when none was sent, so a caller that tests only for null would
                // treat a missing token as present; test for empty as well.
                if (value == null)
                {
                    _Token = string.Empty;
                    return;
                }
                _Token = value;
            }
        }
        public string Language
        {
            get
            {
                return _Language;
            }
            set
            {
                // The data object's Language is guarded, unlike the envelope's, so it reads ""
                // rather than null.
                if (value == null)
                {
                    _Language = string.Empty;
                    return;
                }
                _Language = value;
            }
        }
        public string AlternateMobileNumber
        {
            get
            {
                return _AlternateMobileNumber;
            }
            set
            {
                // AlternateMobileNumber = null stores "".
                if (value == null)
                {
                    _AlternateMobileNumber = string.Empty;
                    return;
                }
                _AlternateMobileNumber = value;
            }
        }
        public string AlternateEmailId
        {
            get
            {
                return _AlternateEmailId;
            }
            set
            {
                // AlternateEmailId follows the same rule and is kept apart from EmailId.
                if (value == null)
                {
                    _AlternateEmailId = string.Empty;
                    return;
                }
                _AlternateEmailId = value;
            }
        }
        public string UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                // UserName = null stores "", so it can be compared or trimmed without a null
                // check.
                if (value == null)
                {
                    _UserName = string.Empty;
                    return;
                }
                _UserName = value;
            }
        }
        public int? Parent_UserId
        {
            get
            {
                return _Parent_UserId;
            }
            set
            {
                // Example: Parent_UserId = null stores 0, the same as its starting value, so 0 is
                // what a reader sees when no parent id was sent.
                if (value == null)
                {
                    _Parent_UserId = 0;
                    return;
                }
                _Parent_UserId = value;
            }
        }
        public int? EmployeeId
        {
            get
            {
                return _EmployeeId;
            }
            set
            {
                // EmployeeId = null stores 0, so the getter never returns null.
                if (value == null)
                {
                    _EmployeeId = 0;
                    return;
                }
                _EmployeeId = value;
            }
        }
        public int? CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                // CompanyId follows the same rule as EmployeeId: null becomes 0.
                if (value == null)
                {
                    _CompanyId = 0;
                    return;
                }
                _CompanyId = value;
            }
        }
        public string TimeSheetId
        {
            get
            {
                return _TimeSheetId;
            }
            set
            {
                // TimeSheetId is a string id, and null becomes "".
                if (value == null)
                {
                    _TimeSheetId = string.Empty;
                    return;
                }
                _TimeSheetId = value;
            }
        }
        public string DevicePIN {
            get
            {
                return _DevicePIN;
            }
            set
            {
                // Both branches store value, so DevicePIN returns "" only until the first
                // assignment; after DevicePIN = null it returns null.
                if (value == null)
                {
                    _DevicePIN = value;
                    return;
                }
                _DevicePIN = value;
            }
        }
        public int RoleID {
            get
            {
                return _RoleID;
            }
            set
            {
                // Both branches store the value, so RoleID keeps any int and reads 0 when never
                // set.
                if (value == 0)
                {
                    _RoleID = value;
                    return;
                }
                _RoleID = value;
            }
        }
        public bool IsDevicePINVerified {
            get
            {
                return _IsDevicePINVerified;
            }
            set
            {
                // IsDevicePINVerified stores what it is given; false is the default.
                if (value == false)
                {
                    _IsDevicePINVerified = false;
                    return;
                }
                _IsDevicePINVerified = value;
            }
        }
        /// <summary>
        /// The remaining properties are auto-implemented with no guards: the bools default to
        /// false, and TimeZoneName and ParentUserDetails start null.
        /// </summary>
        public bool IsDeviceVerified { get; set; }
        public bool IsPinGenerate { get; set; }
        public bool IsSales { get; set; }
        public bool IsPasswordReset { get; set; }
        public string TimeZoneName { get; set; }
        public bool IsMultiMerchant { get; set; }
        /// <summary>
        /// ParentUserDetails is null until assigned, so check it before iterating.
        /// </summary>
        public List<ParentUserDetails> ParentUserDetails { get; set; }
        public bool IsRetail { get; set; }
    }
}
