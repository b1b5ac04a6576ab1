using System;
using System.Threading.Tasks;
using DrameLix.Accessibility;
using DrameLix.Session;
using DrameLix.UserActivity;
using Microsoft.Maui.Controls;
using Xunit;

public class SessionTimeoutTests
{
    [Fact]
    public void Session_IdIsSetOncePerSession_AndResetClearsKeysAndModes()
    {
        var session = new Session();
        session.SetSessionId("s-1");
        session.SetEncryptionKey(new byte[] { 1 });
        session.SetOutgoingEncryptionMode(true);
        session.SetEndpointMode(true);

        Assert.Throws<InvalidOperationException>(() => session.SetSessionId("s-2"));

        session.Reset();
        session.SetSessionId("s-2");
        Assert.Equal("s-2", session.SessionId);
        Assert.Null(session.EncryptionKey);
        Assert.False(session.OutgoingEncryptionMode || session.EndpointMode);
    }

    // Logout on resume is due once the sleep lasted the inactivity span plus the keep-alive span.
    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(120, 60, false)]
    public void LogoutOnResume_AfterSleepingBothSpans(int inactiveSeconds, int keepAliveSeconds, bool expected)
    {
        var checker = new UserActivityChecker(new Accessibility(false));
        checker.UpdateParameters(60, inactiveSeconds, keepAliveSeconds);
        checker.SaveWentToSleepTime();

        Assert.Equal(expected, checker.IsLogoutNeededOnResume());

        checker.StopUserActivityChecker();
        Assert.False(checker.IsLogoutNeededOnResume());
    }

    // With a screen reader on, the first elapse after the start is ignored.
    [Theory]
    [InlineData(false, 1)]
    [InlineData(true, 2)]
    public async Task BANK_28_InactiveUserIsReportedAfterTheSpan(bool accessibility, int spans)
    {
        var checker = new UserActivityChecker(new Accessibility(accessibility));
        var inactive = new TaskCompletionSource();
        checker.UserHasBecomeInactive += (_, _) => inactive.TrySetResult();
        checker.UpdateParameters(60, 1, 60);

        checker.UserTouchedScreen();
        checker.StartUserActivityChecker();

        await Task.Delay(spans * 1000 - 400);
        Assert.False(inactive.Task.IsCompleted);
        Assert.Same(inactive.Task, await Task.WhenAny(inactive.Task, Task.Delay(1500)));
        checker.StopUserActivityChecker(true);
        Assert.False(checker.WasRunningBeforeSleep());
    }

    private class Accessibility(bool enabled) : IAccessibilityManager
    {
        public bool IsAccessibilityEnabled() => enabled;

        public void SetAnnouncement(string text)
        {
        }

        public void SetFocus(VisualElement element)
        {
        }
    }
}
