/*
 * Password change request holding a token, a merchant id, and the new password entered twice.
 */
namespace MobileApp.Model
{
    public class TapPasswordRequest
    {
        public string token { get; set; }
        public string merchantId { get; set; }
        public string newPassword { get; set; }
        public string confirmPassword { get; set; }
    }
}
