/*
 * Wraps one digital gift card record with status text. Status, StatusCode and Message turn null
 * into an empty string, while ResponseData stays null until set.
 */
using System.Web;

namespace MobileApp.Model
{
    public class MobileDigitalGiftCardDetailsResponse
    {
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
        /// <summary>
        /// This is a single object, not a list, so an absent card shows up as a null ResponseData.
        /// </summary>
        public DigitalGiftCardResponseData ResponseData { get; set; }
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
    }
}
