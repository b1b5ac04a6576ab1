/*
 * Result of a gift card image request. Three status strings start empty and replace an assigned
 * null with empty, and a DigitalGiftCardImageResponseData payload stays null until set.
 */
namespace MobileApp.Model
{
    public class DigitalGiftCardImageResponse
    {
        private string _Status = string.Empty;
        public string Status { get { return _Status; } set { if (value == null) { this._Status = string.Empty; } else { this._Status = value; } } }
        private string _StatusCode = string.Empty;
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { this._StatusCode = string.Empty; } else { this._StatusCode = value; } } }
        private string _Message = string.Empty;
        public string Message { get { return _Message; } set { if (value == null) { this._Message = string.Empty; } else { this._Message = value; } } }
        public DigitalGiftCardImageResponseData ResponseData { get; set; }
    }
}
