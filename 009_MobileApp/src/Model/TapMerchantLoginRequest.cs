/*
 * Login credentials: an email and a password, both held as plain strings.
 */
namespace MobileApp.Model
{
    public class TapMerchantLoginRequest
    {
        public string email { get; set; }
        public string password { get; set; }
    }
}
