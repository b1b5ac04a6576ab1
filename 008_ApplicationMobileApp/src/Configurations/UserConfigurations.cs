/*
 * Static accessors for the signed-in user's data, each reading and writing a Xamarin.Essentials
 * Preferences entry under a fixed key, so values persist across app restarts; a missing key reads
 * as null.
 */
using Xamarin.Essentials;

namespace Application.MobileApp.Configurations
{
    public static class UserConfigurations
    {
        public static string Email { get => Preferences.Get("Email", null); set { Preferences.Set("Email", value); } }
        public static string FirstName { get => Preferences.Get("FirstName", null); set { Preferences.Set("FirstName", value); } }
        /// <summary>
        /// Computed rather than stored: with neither name saved it returns a single space.
        /// </summary>
        public static string FullName { get => $"{FirstName} {LastName}"; }
        public static string Id { get => Preferences.Get("Id", null); set { Preferences.Set("Id", value); } }
        public static string LastName { get => Preferences.Get("LastName", null); set { Preferences.Set("LastName", value); } }
        public static string RefreshToken { get => Preferences.Get("RefreshToken", null); set { Preferences.Set("RefreshToken", value); } }
        public static string Token { get => Preferences.Get("Token", null); set { Preferences.Set("Token", value); } }
    }
}
