/*
 * Defines one user's detail record and a response that returns a single such record with status
 * text. The request type itself serves as the response payload, so every field, including the
 * password fields, travels in ResponseData.
 */
using System.Web;

namespace MobileApp.Model
{
    public class ListUserDetailRequest
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailId { get; set; }
        public string CreatedOn { get; set; }
        public string UserMerchantID { get; set; }
        public string CountryCode { get; set; }
        public string DevicePIN { get; set; }
        public string EncryptedPassword { get; set; }
        /// <summary>
        /// Password, EncryptedPassword and PlainPassword are three independent strings, and no code
        /// here keeps them consistent with each other.
        /// </summary>
        public string PlainPassword { get; set; }
        public string CreditTerminalID { get; set; }
        public string CreditMerchantID { get; set; }
        public string TapMerchantID { get; set; }
        public bool IsPayment { get; set; }
        public bool IsUsBased { get; set; }
        public bool IsApproved { get; set; }
        public bool IsRetail { get; set; }
    }
    public class ListUserDetailResponse
    {
        /// <summary>
        /// Null assigned to any of these three is stored as an empty string, so readers need no
        /// null check on them.
        /// </summary>
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
        public ListUserDetailRequest ResponseData { get; set; }
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;

    }
}
