/*
 * Runs the same timer and sleep logic as the abstract checker, plus two additions. When
 * accessibility is enabled, the first inactivity elapse after construction or after a screen touch
 * is ignored. On Android, leaving the app raises LogoutRequested. UserTouchedScreen restarts the
 * countdown and re-arms the skip, and the Elapsed handler consumes it.
 */
using DrameLix.Accessibility;

namespace DrameLix.UserActivity;
public class UserActivityChecker : IUserActivityChecker
{
    protected System.Timers.Timer? InactivityTimer;
    private System.Timers.Timer? _keepSessionAliveTimer;
    private DateTime _enteredSleepModeTime;
    private bool _wasRunningBeforeSleep = false;
    /// <summary>
    /// False means the next inactivity elapse is skipped when accessibility is on. It is set by
    /// that skipped elapse and cleared only by UserTouchedScreen, not by start or stop.
    /// </summary>
    private bool _inactivityTimerHasCompletedForAccessibility;
    private readonly IAccessibilityManager _accessibilityManager;

    public int AlertTimerStart { get; private set; } = 60;
    public int UserInactiveTimeSpan { get; private set; } = 120;
    public int KeepSessionAliveTimeSpan { get; private set; } = 60;

    protected double AlertTimerStartMs =>
        TimeSpan.FromSeconds(AlertTimerStart).TotalMilliseconds;

    protected double UserInactiveTimeSpanMs =>
        TimeSpan.FromSeconds(UserInactiveTimeSpan).TotalMilliseconds;

    protected double KeepSessionAliveTimeSpanMs =>
        TimeSpan.FromSeconds(KeepSessionAliveTimeSpan).TotalMilliseconds;

    public event EventHandler? UserHasBecomeInactive;

    public event EventHandler? KeepSessionAlive;

    public UserActivityChecker(IAccessibilityManager accessibilityManager)
    {
        _accessibilityManager = accessibilityManager;
        SetupInactivityTimer();
        SetupKeepSessionAliveTimer();
    }
    public void UserTouchedScreen()
    {
        if (InactivityTimer != null && InactivityTimer.Enabled) // The user won't be reset if the app just started (because the timer is only running when the user has successfully logged in)
        {
            InactivityTimer.Stop();
            // Re-arms the accessibility skip, so after a touch the event again needs two
            // intervals.
            _inactivityTimerHasCompletedForAccessibility = false;
            InactivityTimer.Start();
        }
    }

    public void StartUserActivityChecker()
    {
        StartAllTimers();
        _wasRunningBeforeSleep = true;
    }

    public void StopUserActivityChecker(bool isLogout = false)
    {
        // Makes IsLogoutNeededOnResume return false until a new sleep time is saved.
        _enteredSleepModeTime = DateTime.MinValue;
        StopAllTimers();
        if (isLogout)
        {
            _wasRunningBeforeSleep = false;
        }
    }

    public void SaveWentToSleepTime()
    {
        _enteredSleepModeTime = DateTime.Now;
    }

    public bool IsLogoutNeededOnResume()
    {
        if (_enteredSleepModeTime == DateTime.MinValue)
        {
            return false;
        }

        // With 120 s and 60 s spans, a resume 179 s after sleep keeps the session and one at 180 s
        // requires logout.
        return _enteredSleepModeTime.AddMilliseconds(UserInactiveTimeSpanMs + KeepSessionAliveTimeSpanMs) <= DateTime.Now;
    }

    public virtual void UpdateParameters(int alertTimerStart, int userInactiveTimeSpan, int keepSessionAliveTimeSpan)
    {
        AlertTimerStart = alertTimerStart;
        UserInactiveTimeSpan = userInactiveTimeSpan;
        KeepSessionAliveTimeSpan = keepSessionAliveTimeSpan;
    }

    public void OnUserExitsApp()
    {
        // Only Android raises the request. The sender is the boxed value false and the arguments
        // are null, so handlers cannot use the sender as this checker.
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.Android)
        {
            LogoutRequested?.Invoke(false, null);
        }
    }

    public bool IsRunning()
    {
        return InactivityTimer != null && InactivityTimer.Enabled;
    }

    private void SetupInactivityTimer()
    {
        InactivityTimer = new System.Timers.Timer();
        InactivityTimer.Elapsed += OnInactivityTimerElapsed;
    }

    private void SetupKeepSessionAliveTimer()
    {
        _keepSessionAliveTimer = new System.Timers.Timer();
        _keepSessionAliveTimer.Elapsed += OnKeepSessionAliveTimerElapsed;
    }

    private void StartAllTimers()
    {
        StartInactivityTimer();
        StartKeepsSessionAliveTimer();
    }

    private void StopAllTimers()
    {
        StopInactivityTimer();
        StopKeepsSessionAliveTimer();
    }

    private void StartInactivityTimer()
    {
        if (InactivityTimer != null)
        {
            // The interval is read from the current span on each start, so UpdateParameters
            // reaches a running timer only after a restart.
            InactivityTimer.Interval = UserInactiveTimeSpanMs;
            InactivityTimer.Start();
        }
    }

    private void StartKeepsSessionAliveTimer()
    {
        if (_keepSessionAliveTimer != null)
        {
            _keepSessionAliveTimer.Interval = KeepSessionAliveTimeSpanMs;
            _keepSessionAliveTimer.Start();
        }
    }

    private void StopInactivityTimer()
    {
        InactivityTimer?.Stop();
    }

    private void StopKeepsSessionAliveTimer()
    {
        _keepSessionAliveTimer?.Stop();
    }

    private void OnInactivityTimerElapsed(object? sender, System.Timers.ElapsedEventArgs args)
    {
        // With accessibility on and the flag clear, this elapse only sets the flag. Because the
        // timer repeats, with 120 s the event comes 240 s after start or the last touch.
        if (_accessibilityManager.IsAccessibilityEnabled())
        {
            if (!_inactivityTimerHasCompletedForAccessibility)
            {
                //invalidate first run of the timer after login started when accessibility is on (user becomes inactive after logging in because still in direction screen when login completes)
                _inactivityTimerHasCompletedForAccessibility = true;
                return;
            }
        }
        
        // Raised with null arguments, and again every interval until a touch or stop.
        UserHasBecomeInactive?.Invoke(this, null);
    }

    private void OnKeepSessionAliveTimerElapsed(object? sender, System.Timers.ElapsedEventArgs args)
    {
        KeepSessionAlive?.Invoke(this, null);
    }

    public bool WasRunningBeforeSleep()
    {
        return _wasRunningBeforeSleep;
    }

    public void ResetEventKeepSessionAlive()
    {
        KeepSessionAlive = null;
    }

    public void ResetEventUserHasBecomeInactive()
    {
        UserHasBecomeInactive = null;
    }

    public event EventHandler? LogoutRequested;

    /// <summary>
    /// Clears every LogoutRequested subscriber, like the other reset methods.
    /// </summary>
    public void ResetEventLogoutRequested()
    {
        LogoutRequested = null;
    }
}
