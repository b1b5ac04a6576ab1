/*
 * Writes debug and error messages to standard error behind a short level prefix, with no shared
 * state, so calls can come in any order.
 */
using System;
using System.Globalization;

namespace MobileApp.Logic
{
    public static class Logger
    {
        public static void LogDebug(string content)
        {
            Console.Error.WriteLine("DBG " + content);
        }

        public static void LogInfo(string content)
        {
        }

        public static void LogError(Exception except)
        {
            // Concatenation writes the exception's full ToString text, stack trace included; a
            // null exception prints just the prefix.
            Console.Error.WriteLine("ERR " + except);
        }

        static string FormatLogEntry(string level, string content)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} [{1}] {2}", DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture), level, content);
        }
    }
}
