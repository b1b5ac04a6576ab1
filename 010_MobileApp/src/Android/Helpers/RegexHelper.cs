/*
 * Holds shared compiled patterns for checking email addresses and password strength.
 */
using System.Text.RegularExpressions;

namespace MobileApp.Android.Helpers
{
    public static class RegexHelper
    {
        public static Regex EmailAddress = new Regex(@"[^\s]+@.+\.[a-zA-Z]+", RegexOptions.Compiled);
        /// <summary>
        /// Needs at least six characters plus one of: lower and upper case, a letter with a digit
        /// or non-word character, or any non-word character. So "abcDEF" and "abcde!" match, while
        /// "abcdef" does not.
        /// </summary>
        public static Regex StrongPassword = new Regex(@"^.*(?=.{6,100})(((?=.*[a-z])(?=.*[A-Z]))|((?=.*[A-Z])(?=.*[\d\W]))|" +
            "((?=.*[a-z])(?=.*[\\d\\W]))|(?=.*[\\W])).*$",
            RegexOptions.Compiled);
    }
}
