/*
 * Asks to change a password, sending the old and new passwords with the token, email, merchant id
 * and app name.
 */
namespace MobileApp.Model
{
    public class UpdatePasswordRequestChangeforTap
    {
        public string NewPassword { get; set; }
        public string AppName { get; set; }
        public string TapMerchantId { get; set; }
        public string OldPassword { get; set; }
        public string Token { get; set; }
        public string EmailId { get; set; }
    }
}
