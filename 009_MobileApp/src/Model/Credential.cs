/*
 * Groups a user name, a password and a numeric user ID as one credential.
 */
namespace MobileApp.Model
{
    public class Credential
    {
        public string Password { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
    }
}
