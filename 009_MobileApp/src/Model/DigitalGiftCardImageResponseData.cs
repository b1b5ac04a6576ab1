/*
 * Holds a user ID together with the logo image path, background image path and merchant ID for a
 * digital gift card. The three strings start empty and store empty when null is assigned, so they
 * never read back null.
 */
namespace MobileApp.Model
{
    public class DigitalGiftCardImageResponseData
    {
        public int UserId { get; set; }
        private string _LogoImagePath = string.Empty;
        public string LogoImagePath { get { return _LogoImagePath; } set { if (value == null) { this._LogoImagePath = string.Empty; } else { this._LogoImagePath = value; } } }
        private string _BackgroundImagePath = string.Empty;
        public string BackgroundImagePath { get { return _BackgroundImagePath; } set { if (value == null) { this._BackgroundImagePath = string.Empty; } else { this._BackgroundImagePath = value; } } }
        private string _MerchantId = string.Empty;
        public string MerchantId { get { return _MerchantId; } set { if (value == null) { this._MerchantId = string.Empty; } else { this._MerchantId = value; } } }
    }
}
