/*
 * Tracks user inactivity with two repeating timers. One raises UserHasBecomeInactive after
 * UserInactiveTimeSpan seconds without a screen touch. The other raises KeepSessionAlive every
 * KeepSessionAliveTimeSpan seconds. StartUserActivityChecker and StopUserActivityChecker start and
 * stop both timers, and UserTouchedScreen restarts only the inactivity countdown. Across sleep,
 * SaveWentToSleepTime records the suspend time and IsLogoutNeededOnResume checks it; subclasses
 * supply the logout event, message and exit handling.
 */
namespace DrameLix.UserActivity;

public abstract class AUserActivityChecker: IUserActivityChecker
{
    protected System.Timers.Timer? _inactivityTimer;

    private System.Timers.Timer? _keepSessionAliveTimer;

    private DateTime _EnteredSleepModeTime;

    /// <summary>
    /// Set by StartUserActivityChecker and cleared only by a stop with isLogout, so a plain stop
    /// leaves it true.
    /// </summary>
    private bool _wasRunningBeforeSleep = false;

    public int AlertTimerStart { get; private set; } = 60;

    public int UserInactiveTimeSpan { get; private set; } = 120;

    public int KeepSessionAliveTimeSpan { get; private set; } = 60;

    protected double AlertTimerStartMs => TimeSpan.FromSeconds(AlertTimerStart).TotalMilliseconds;

    protected double UserInactiveTimeSpanMs => TimeSpan.FromSeconds(UserInactiveTimeSpan).TotalMilliseconds;

    protected double KeepSessionAliveTimeSpanMs => TimeSpan.FromSeconds(KeepSessionAliveTimeSpan).TotalMilliseconds;

    public abstract event EventHandler LogoutRequested;

    public event EventHandler? UserHasBecomeInactive;

    public event EventHandler? KeepSessionAlive;

    public abstract void ShowAutomaticLogoutMessage();

    public AUserActivityChecker()
    {
        SetupInactivityTimer();
        SetupKeepSessionAliveTimer();
    }

    public void UserTouchedScreen()
    {
        if (_inactivityTimer != null && _inactivityTimer.Enabled) // The user won't be reset if the app just started (because the timer is only running when the user has successfully logged in)
        {
            // Stop then Start makes the timer count its full interval again, pushing the inactive
            // event back by UserInactiveTimeSpan from this touch.
            _inactivityTimer.Stop();
            _inactivityTimer.Start();
        }
    }

    public void StartUserActivityChecker()
    {
        StartAllTimers();
        _wasRunningBeforeSleep = true;
    }

    public void StopUserActivityChecker(bool isLogout = false)
    {
        // With DateTime.MinValue, IsLogoutNeededOnResume returns false until a new sleep time is
        // saved.
        _EnteredSleepModeTime = DateTime.MinValue;
        StopAllTimers();

        if (isLogout)
        {
            _wasRunningBeforeSleep = false;
        }
    }

    public void SaveWentToSleepTime()
    {
        _EnteredSleepModeTime = DateTime.Now;
    }

    public bool IsLogoutNeededOnResume()
    {
        if(_EnteredSleepModeTime == DateTime.MinValue)
        {
            return false;
        }

        // The sleep must last the inactivity span plus one keep-alive span. With the defaults that
        // is 120 s + 60 s = 180 s, so a resume after 179 s returns false and one after 180 s
        // returns true.
        if(_EnteredSleepModeTime.AddMilliseconds(UserInactiveTimeSpanMs + KeepSessionAliveTimeSpanMs) <= DateTime.Now)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// IsLogoutNeededOnResume uses the new spans at once. Running timers keep their old interval
    /// until next started, since Interval is assigned only in the start helpers.
    /// </summary>
    public virtual void UpdateParameters(int alertTimerStart, int userInactiveTimeSpan, int keepSessionAliveTimeSpan)
    {
        AlertTimerStart = alertTimerStart;
        UserInactiveTimeSpan = userInactiveTimeSpan;
        KeepSessionAliveTimeSpan = keepSessionAliveTimeSpan;
    }

    public abstract void OnUserExitsApp();

    public bool IsRunning()
    {
        return _inactivityTimer != null && _inactivityTimer.Enabled;
    }

    private void SetupInactivityTimer()
    {
        _inactivityTimer = new System.Timers.Timer();
        _inactivityTimer.Elapsed += OnInactivityTimerElapsed;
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
        if(_inactivityTimer != null)
        {
            _inactivityTimer.Interval = UserInactiveTimeSpanMs;
            _inactivityTimer.Start();
        }
    }

    private void StartKeepsSessionAliveTimer()
    {
        if(_keepSessionAliveTimer != null)
        {
            _keepSessionAliveTimer.Interval = KeepSessionAliveTimeSpanMs;
            _keepSessionAliveTimer.Start();
        }
    }

    private void StopInactivityTimer()
    {
        _inactivityTimer?.Stop();
    }

    private void StopKeepsSessionAliveTimer()
    {
        _keepSessionAliveTimer?.Stop();
    }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread by default, so subscribers are
    /// not called on the UI thread.
    /// </summary>
    private void OnInactivityTimerElapsed(object? sender, System.Timers.ElapsedEventArgs args)
    {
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

    /// <summary>
    /// Nulling the backing field drops every subscriber; the timer keeps running but raises
    /// nothing.
    /// </summary>
    public void ResetEventKeepSessionAlive()
    {
        KeepSessionAlive = null;
    }


    public void ResetEventUserHasBecomeInactive()
    {
        UserHasBecomeInactive = null;
    }

    public abstract void ResetEventLogoutRequested();
}
