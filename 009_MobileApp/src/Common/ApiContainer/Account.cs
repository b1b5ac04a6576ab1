/*
 * Carries a user's email, phone, token, role names, notification preferences and login provider as
 * one settable data object.
 */
namespace MobileApp.Common.ApiContainer
{
    public class Account
    {
        public string Email { get; set; }

        public string Phone { get; set; }

        public string Token { get; set; }

        public string[] Roles { get; set; }

        public AccountPreferences Preferences { get; set; }

        public string LoginProvider { get; set; }
    }
}
