/*
 * Writes every log line to standard error with its level in brackets. Errors, and push lines at
 * error level, are always written. Debug, info and lower-level push lines appear only when
 * LOYALTY_LOG was non-empty as the class initialised.
 */
using System;

namespace MobileApps.Common
{
    /// <summary>The app's log: errors go to standard error; debug, info and push-registration lines too
    /// when LOYALTY_LOG is set.</summary>
    public static class Log
    {
        /// <summary>
        /// Read once, so setting the variable later changes nothing.
        /// </summary>
        static readonly bool verbose = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LOYALTY_LOG"));

        /// <summary>
        /// Example: Write("info", "Login", "ok") prints "[info] Login - ok", while a null or empty
        /// detail prints just "[info] Login".
        /// </summary>
        static void Write(string level, string title, string detail)
            => Console.Error.WriteLine($"[{level}] {title}{(string.IsNullOrEmpty(detail) ? "" : " - " + detail)}");

        public static void Debug(string message) { if (verbose) Write("debug", message, null); }
        public static void Debug(string tag, string message) { if (verbose) Write("debug", tag, message); }
        public static void Info(string message) { if (verbose) Write("info", message, null); }
        public static void Info(string title, string message) { if (verbose) Write("info", title, message); }
        public static void Error(string message) => Write("error", message, null);
        public static void Error(string title, string detail, bool notifyDeveloper = true) => Write("error", title, detail);

        public static void PushNotification(string title, string message, SharedMobileHelper.AppLoggingLevel level)
        {
            if (verbose || level == SharedMobileHelper.AppLoggingLevel.Error)
                Write("push", title, message);
        }
    }
}
