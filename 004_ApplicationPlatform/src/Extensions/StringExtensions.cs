/*
 * Extension methods that change only the case of a string's first character and leave the rest as
 * it is. A null input throws ArgumentNullException, and an empty string throws ArgumentException.
 */
using System;

namespace Application.Platform.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// This works on the first UTF-16 char only, so "Hello" gives "hello"; string.ToLower
        /// without arguments uses the current culture.
        /// </summary>
        public static string FirstCharToLower(this string input) =>
            input switch
            {
                null => throw new ArgumentNullException(nameof(input)),
                "" => throw new ArgumentException($"{nameof(input)} must not be empty", nameof(input)),
                _ => input[0].ToString().ToLower() + input.Substring(1)
            };

        public static string FirstCharToUpper(this string input) =>
            input switch
            {
                null => throw new ArgumentNullException(nameof(input)),
                "" => throw new ArgumentException($"{nameof(input)} must not be empty.", nameof(input)),
                _ => input[0].ToString().ToUpper() + input.Substring(1)
            };
    }
}
