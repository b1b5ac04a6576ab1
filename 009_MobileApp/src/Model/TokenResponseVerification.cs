/*
 * Wraps a token check reply: the null-to-empty status triple and a data block with the user's
 * identity, merchant id and verification result.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TokenResponseVerification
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
        /// This is null until assigned, so check it before reading IsTokenVerified.
        /// </summary>
        public TokenResponseVerificationData ResponseData { get; set; }
    }

    public class TokenResponseVerificationData
    {
        public int UserId { get; set; }
        public string EmailId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// The expiry time is kept as a raw string, so any comparison with a clock needs it to be
        /// parsed first.
        /// </summary>
        public string TokenExpiaryTime { get; set; }
        public string TapMerchantId { get; set; }
        public bool IsTokenVerified { get; set; }
    }
}
