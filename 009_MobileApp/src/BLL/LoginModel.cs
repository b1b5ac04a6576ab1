/*
 * Carries the email and password submitted for a login.
 */
namespace MobileApp.BLL
{
    public class LoginModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
