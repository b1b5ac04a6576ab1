/*
 * Pairs a user ID with a password string to be checked.
 */
namespace MobileApp.BLL
{
    public class ValidatePasswordInput
    {
        public long UserId { get; set; }
        public string Password { get; set; }
    }
}
