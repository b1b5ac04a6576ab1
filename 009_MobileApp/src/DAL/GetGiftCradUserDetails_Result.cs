/*
 * Merchant row that combines name, phone and address fields, MID and merchant type, two account
 * numbers, and token data. It also holds login fields, a terminal id, a business name and an
 * integer SystemTrace.
 */
namespace MobileApp.DAL
{
    using System;
    
    public partial class GetGiftCradUserDetails_Result
    {
        public int userid { get; set; }
        public string Merchantname { get; set; }
        public string MerchantLastname { get; set; }
        public string Phonenumber { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Address { get; set; }
        public string MID { get; set; }
        public string MerchantType { get; set; }
        public string PrimaryAccountNumber { get; set; }
        public string SecondaryAccountNumber { get; set; }
        /// <summary>
        /// TokenStatus and TokenCreatedDate are nullable, so a row may carry no token state at all.
        /// </summary>
        public Nullable<bool> TokenStatus { get; set; }
        public Nullable<System.DateTime> TokenCreatedDate { get; set; }
        public string Token { get; set; }
        public string password { get; set; }
        public string TerminalId { get; set; }
        public string BusinessName { get; set; }
        public string username { get; set; }
        public int SystemTrace { get; set; }
    }
}
