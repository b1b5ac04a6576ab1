/*
 * Result of a device PIN login: a language, three status strings and a DevicePinLoginResponseData
 * payload. The status strings start empty and turn an assigned null into empty, while Language and
 * ResponseData have no guard and may be null.
 */
namespace MobileApp.Model
{
    public class DevicePINLoginTResponse
    {
        public string Language { get; set; }
        private string _Status = string.Empty;
        public string Status { get { return _Status; } set { if (value == null) { this._Status = string.Empty; } else { this._Status = value; } } }
        private string _StatusCode = string.Empty;
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { this._StatusCode = string.Empty; } else { this._StatusCode = value; } } }
        private string _Message = string.Empty;
        public string Message { get { return _Message; } set { if (value == null) { this._Message = string.Empty; } else { this._Message = value; } } }
        public DevicePinLoginResponseData ResponseData { get; set; }
    }
}
