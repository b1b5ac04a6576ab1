/*
 * Carries merchant sign-up details in MerchantDetailRequest and returns the resulting user id with
 * status text in MerchantDetailResponse.
 */
using System;
using System.Web;

namespace MobileApp.Model
{
    public class MerchantDetailRequest
    {
        /// <summary>
        /// Every string here except TapMerchantID starts as an empty string, so an unset field
        /// serializes as "" while TapMerchantID stays null.
        /// </summary>
        public string UserName { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string EmailId { get; set; } = "";
        public string Country { get; set; } = "";
        public string PhoneNumber { get; set; } = "";
        public string Password { get; set; } = "";
        public string DBAName { get; set; } = "";
        public string TimeZone { get; set; } = "";
        public string Address { get; set; } = "";
        public string zip { get; set; } = "";
        public string State { get; set; } = "";
        public string City { get; set; } = "";
        public string TapMerchantID { get; set; }

    }
    public class MerchantDetailResponse
    {
        /// <summary>
        /// Null assigned to Status, StatusCode or Message is stored as an empty string.
        /// </summary>
        public string Status { get { return _Status; } set { if (value == null) { _Status = string.Empty; } else { _Status = value; } } }
        public string StatusCode { get { return _StatusCode; } set { if (value == null) { _StatusCode = string.Empty; } else { _StatusCode = value; } } }
        public string Message { get { return _Message; } set { if (value == null) { _Message = string.Empty; } else { _Message = value; } } }
        /// <summary>
        /// UserId is a non-nullable int, so an unset id reads as 0.
        /// </summary>
        public int UserId { get; set; }
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
    }
}
