/*
 * Defines a logging contract for exceptions and informational messages, each tagged with a method
 * name.
 */
using System;

namespace MobileApp.Helpers
{
    public interface IAppLog
    {
        void LogError(Exception ex, String methodName, String ExtraMessage = null);

        void LogInfo(String logName, String methodName, String ExtraMessage = null);
    }
}
