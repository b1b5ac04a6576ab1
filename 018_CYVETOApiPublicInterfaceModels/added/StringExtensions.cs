using System.Text.RegularExpressions;

namespace CYVETO.Api.PublicInterface.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for six digits, optionally split by '-' or spaces ("00-00-00", "000000"); false
        /// for null.
        /// </summary>
        public static bool CanParseToSortCode(this string value)
        {
            return value != null && Regex.IsMatch(value.Replace("-", "").Replace(" ", ""), @"^\d{6}$");
        }
    }
}
