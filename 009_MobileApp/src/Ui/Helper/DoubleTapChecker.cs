/*
 * Global tap debounce shared by all callers. CheckDoubleTap returns false for a call within 600 ms
 * of the last accepted tap, and ResetDoubleTap makes the next call succeed.
 */
using System;

namespace MobileApp.Ui.Helper
{
    public static class DoubleTapChecker
    {
        public const int DoubleTapDelayMs = 600;

        private static DateTime lastTap = DateTime.UtcNow.AddDays(-1);
        private static readonly object tapLocker = new object();

        public static void ResetDoubleTap()
        {
            lock (tapLocker)
            {
                lastTap = DateTime.UtcNow.AddMilliseconds(-1 * (DoubleTapDelayMs * 2));
            }
        }

        public static bool CheckDoubleTap()
        {
            lock (tapLocker)
            {
                DateTime now = DateTime.UtcNow;
                // Only taps on the same UTC date are compared, so a tap just after midnight is
                // accepted whatever the gap.
                if (now.Date == lastTap.Date)
                {
                    double lastDiff = (now - lastTap).TotalMilliseconds;
                    if (lastDiff > 0 && lastDiff < DoubleTapDelayMs)
                    {
                        // A rejected tap leaves lastTap unchanged. For taps at 0, 400 and 700 ms,
                        // the 400 ms tap is rejected and the 700 ms tap is accepted, because it is
                        // measured from 0.
                        return false;
                    }
                }
                lastTap = now;
                return true;
            }
        }
    }
}
