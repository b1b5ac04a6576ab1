/*
 * Holds a logo upload reply: the null-to-empty status triple and a ResponseData block of type
 * UploadLogoResponseData.
 */
using System.Web;

namespace MobileApp.Model
{
    public class UploadLogoResponse
    {
        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _Status = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        private string _Message = string.Empty;
        /// <summary>
        /// This is null until assigned, while the three strings start empty and never read null.
        /// </summary>
        public UploadLogoResponseData ResponseData { get; set; }
    }
}
