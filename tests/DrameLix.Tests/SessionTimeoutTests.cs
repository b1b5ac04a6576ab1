/*
 * Drives UserActivityChecker through a device with no screen reader, in two ways. The first test
 * records a sleep time and asks straight away whether logout is due on resume, then stops the
 * checker. The second marks a touch, starts the checker and waits on its UserHasBecomeInactive
 * event to measure when it fires.
 */
using System.Threading.Tasks;
using BankApp;
using DrameLix.UserActivity;
using Xunit;

/// <summary>The activity checker's time-outs on this device (hosts/BankApp: no screen reader).</summary>
public class SessionTimeoutTests
{
    // Logout on resume is due once the sleep lasted the inactivity span plus the keep-alive span.
    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(120, 60, false)]
    public void LogoutOnResume_AfterSleepingBothSpans(int inactiveSeconds, int keepAliveSeconds, bool expected)
    {
        var checker = new UserActivityChecker(new NoScreenReader());
        checker.UpdateParameters(60, inactiveSeconds, keepAliveSeconds);
        checker.SaveWentToSleepTime();

        // With spans 0 and 0 the required sleep is zero, so the immediate check already says
        // logout; with 120 and 60 the sleep would have to last 180 seconds, so it says no.
        Assert.Equal(expected, checker.IsLogoutNeededOnResume());

        checker.StopUserActivityChecker();
        // Once stopped, the checker reports no logout due, even in the 0 and 0 case that reported
        // one just before.
        Assert.False(checker.IsLogoutNeededOnResume());
    }

    [Fact]
    public async Task AnInactiveUserIsReportedAfterTheSpan()
    {
        var checker = new UserActivityChecker(new NoScreenReader());
        var watch = System.Diagnostics.Stopwatch.StartNew();
        var inactive = new TaskCompletionSource<System.TimeSpan>();
        checker.UserHasBecomeInactive += (_, _) => inactive.TrySetResult(watch.Elapsed);
        checker.UpdateParameters(60, 1, 60);

        checker.UserTouchedScreen();
        checker.StartUserActivityChecker();

        // The 10-second delay bounds the wait: if the event never fires, WhenAny returns the delay
        // task and Assert.Same fails instead of the test hanging.
        Assert.Same(inactive.Task, await Task.WhenAny(inactive.Task, Task.Delay(10_000)));
        // The span is 1 second, and 900 ms leaves some slack for timer granularity while still
        // catching an event that fires right after the touch.
        Assert.True(inactive.Task.Result.TotalMilliseconds >= 900, $"reported after {inactive.Task.Result}");
        checker.StopUserActivityChecker(true);
        Assert.False(checker.WasRunningBeforeSleep());
    }
}
