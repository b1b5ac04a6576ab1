/*
 * Carries the reply to a device PIN request: a status envelope plus user data with PIN and
 * activity flags. Every string property in both classes turns null into an empty string, so
 * readers get "" rather than null, while the bool and int setters store the value as given.
 * ResponseData has no such guard and is null until set.
 */
namespace MobileApp.Model
{
    public class UserDevicePinResponse
    {
        /// <summary>
        /// The backing fields start empty, so an object read before any assignment also yields ""
        /// for all three status strings.
        /// </summary>
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // Example: Status = null stores "", and a call such as Status.Trim() then works
                // instead of throwing; a non-null value is stored unchanged.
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
                // StatusCode is a string, so any numeric check on it has to parse it first.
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
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }
                _Message = value;
            }
        }
        /// <summary>
        /// ResponseData has no null guard, so it is null when the reply leaves it out and must be
        /// checked before its fields are read.
        /// </summary>
        public UserDevicepinResponseData ResponseData { get; set; }
    }
    /// <summary>
    /// UserDevicepinResponseData holds the user tied to a device PIN, with the same null-to-empty
    /// rule for its strings.
    /// </summary>
    public class UserDevicepinResponseData
    {
        private string _EmailId = string.Empty;
        private string _Language = string.Empty;
        private string _UserName = string.Empty;
        /// <summary>
        /// The int and bool fields have no initializer and rely on the defaults of 0 and false.
        /// </summary>
        private int _UserId;
        private bool _DevicePINCreated;
        private bool _IsDevicePINVarified;
        private bool _IsActive;
        private bool _IsPinGenerate;
        public string EmailId
        {
            get
            {
                return _EmailId;
            }
            set
            {
                if (value == null)
                {
                    _EmailId = string.Empty;
                    return;
                }
                _EmailId = value;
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
                // The false branch stores false, just as the fallthrough would, so IsActive
                // behaves as a plain stored bool.
                if (value == false)
                {
                    _IsActive = false;
                    return;
                }
                _IsActive = value;
            }
        }
        public bool IsPinGenerate
        {
            get
            {
                return _IsPinGenerate;
            }
            set
            {
                // As with IsActive, both branches store the assigned value.
                if (value == false)
                {
                    _IsPinGenerate = false;
                    return;
                }
                _IsPinGenerate = value;
            }
        }
        public bool DevicePINCreated {
            get
            {
                return _DevicePINCreated;
            }
            set
            {
                // Both branches store the value, so DevicePINCreated keeps true or false exactly
                // as given.
                if (value == false)
                {
                    _DevicePINCreated = false;
                    return;
                }
                _DevicePINCreated = value;
            }
        }
        public int UserId {
            get
            {
                return _UserId;
            }
            set
            {
                // Zero is stored like any other value, so a read of 0 cannot tell an explicit 0
                // from an id that was never set.
                if (value == 0)
                {
                    _UserId = 0;
                    return;
                }
                _UserId = value;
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
                // Example: Language = null stores "", so a language lookup gets an empty key
                // rather than null.
                if (value == null)
                {
                    _Language = string.Empty;
                    return;
                }
                _Language = value;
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
                // UserName follows the same rule: null becomes "".
                if (value == null)
                {
                    _UserName = string.Empty;
                    return;
                }
                _UserName = value;
            }
        }
        /// <summary>
        /// The name is spelled Varified here and Verified in UserLoginResponseData, so code that
        /// matches the two by name must use each spelling.
        /// </summary>
        public bool IsDevicePINVarified
        {
            get
            {
                return _IsDevicePINVarified;
            }
            set
            {
                if (value == false)
                {
                    _IsDevicePINVarified = false;
                    return;
                }
                _IsDevicePINVarified = value;
            }
        }
    }
}
