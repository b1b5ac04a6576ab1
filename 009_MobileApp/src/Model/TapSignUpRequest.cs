/*
 * Sign-up data in two shapes: TapSignUpRequest carries every field, including sign-up URL, mobile
 * OTP, a merchant flag, user id and status, while TapSignUpRequestData keeps only the business,
 * name, contact, time zone, password and merchant id fields.
 */
namespace MobileApp.Model
{
    public class TapSignUpRequest
    {
        public string dba { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone_number { get; set; }
        public string sign_up_url { get; set; }
        public string mobileOTP { get; set; }
        public string timezone { get; set; }
        public bool is_PR_merchant { get; set; }
        public string password { get; set; }
        public int UserID { get; set; }
        public string Status { get; set; }
        public string merchant_id { get; set; }
    }

    /// <summary>
    /// Its fields share names and types with the matching TapSignUpRequest fields, so values can be
    /// copied member by member.
    /// </summary>
    public class TapSignUpRequestData
    {
        public string dba { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone_number { get; set; }
        public string timezone { get; set; }
        public string password { get; set; }
        public string merchant_id { get; set; }
    }
}
