/*
 * Routes every LogError and LogInfo call unchanged to the IAppLog sink given at construction, so
 * callers choose App Center, API or no logging just by choosing that sink.
 */
namespace MobileApp.Helpers
{
    public class LogManager
    {
        private IAppLog _IAppLog;

        public LogManager(IAppLog iAppLog)
        {
            _IAppLog = iAppLog;
        }

        public void LogError(System.Exception ex, string methodName, string ExtraMessage = null)
        {
            _IAppLog.LogError(ex, methodName, ExtraMessage);
        }

        public void LogInfo(string logName, string methodName, string ExtraMessage = null)
        {
            _IAppLog.LogInfo(logName, methodName, ExtraMessage);
        }
    }
}
