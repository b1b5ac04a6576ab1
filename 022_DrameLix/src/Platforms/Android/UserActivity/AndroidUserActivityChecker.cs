/*
 * Shows a countdown dialog before automatic logout. ShowAutomaticLogoutMessage opens the dialog
 * starting at AlertTimerStart seconds and starts a one-second timer. Each tick is dispatched to
 * the UI, lowers the counter and updates the text. When the counter hits zero, the tick raises
 * LogoutRequested and closes the dialog. Pressing the button or closing the dialog some other way
 * stops the countdown without logging out. OnUserExitsApp raises LogoutRequested at once, but only
 * while the base class's inactivity timer is running.
 */
using DrameLix.Extensions;
using DrameLix.UserActivity;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using AlertDialog = Android.App.AlertDialog;
using Activity = Android.App.Activity;
using DialogButtonType = Android.Content.DialogButtonType;
using DialogClickEventArgs = Android.Content.DialogClickEventArgs;
using Context = Android.Content.Context;

namespace DrameLix.Platforms.Android.UserActivity;

public class AndroidUserActivityChecker : AUserActivityChecker
{
    /// <summary>
    /// {0} is the remaining seconds and {1} is the unit word chosen in GetAlertMessage.
    /// </summary>
    private  const string AlertBaseMessage = "Je wordt automatisch uitgelogd in {0} {1}";
    private  const string AlertTitle = "Automatisch uitloggen";
    private  const string AlertCancel = "Aangemeld blijven";
    public override event EventHandler LogoutRequested;
    private readonly Context _context;
    private AlertDto _alertDto;
    private Timer _alertTimer;

    public AndroidUserActivityChecker(Context context)
    {
        _context = context;
    }

    public override void OnUserExitsApp()
    {
        if (_inactivityTimer.Enabled)
        {
            // The sender here is a boxed false with null args, whereas the countdown path passes
            // this and the timer's args.
            LogoutRequested?.Invoke(false, null);
        }
    }

    public override void ShowAutomaticLogoutMessage()
    {
        var alert = new AlertDialog.Builder(_context).Create();
        var alertMessage = GetAlertMessage(AlertTimerStart);
        alert.SetTitle(AlertTitle);
        alert.SetMessage(alertMessage);
        alert.SetButton((int)DialogButtonType.Positive, AlertCancel, (sender, args) =>
        {
            CleanupAlertMessage();
            alert.Dismiss();
        });
        // Showing is skipped while the activity is finishing, but the timer still starts. Its
        // first tick then sees the dialog not showing and cleans up without logging out.
        if (!((Activity)_context).IsFinishing)
        {
            alert.Show();
        }
        // A new timer is created for each message shown.
        _alertTimer = new Timer();
        _alertDto = new AlertDto
        {
            Alert = alert,
            AlertCounter = AlertTimerStart,
            AlertMessage = alertMessage
        };
        StartAlertTimer();
    }

    public override void ResetEventLogoutRequested()
    {
        // Drops every subscriber, so no logout is raised until handlers are attached again.
        LogoutRequested = null;
    }

    private void StartAlertTimer()
    {
        // Elapsed fires on a thread-pool thread, which is why UpdateAlertMessage dispatches its
        // work to the UI.
        _alertTimer.Elapsed += UpdateAlertMessage;
        _alertTimer.Interval = 1000;
        _alertTimer.Start();
    }
    
    private void CleanupAlertMessage()
    {
        _alertDto = null;
        _alertTimer.Stop();
    }

    private void UpdateAlertMessage(object sender, ElapsedEventArgs args)
    {
        this.GetDispatcher().Dispatch(() =>
        {
            // Null after cleanup; ticks already queued before Stop took effect end here.
            if (_alertDto == null)
            {
                return;
            }
            // For example, with AlertTimerStart at 10 the first tick shows 9, and the tenth tick,
            // about ten seconds in, triggers logout.
            _alertDto.AlertCounter--;
            // The dialog was closed without the button, for example with the back key, so the
            // countdown ends without a logout.
            if (!_alertDto.Alert.IsShowing)
            {
                _alertDto.Alert.Dismiss();
                CleanupAlertMessage();
                return;
            }
            if (_alertDto.AlertCounter == 0)
            {
                LogoutRequested?.Invoke(this, args);
                _alertDto.Alert.Dismiss();
                CleanupAlertMessage();
                return;
            }
            if (!((Activity)_context).IsFinishing)
            {
                _alertDto.AlertMessage = GetAlertMessage(_alertDto.AlertCounter);
                _alertDto.Alert.SetMessage(_alertDto.AlertMessage);
            }
        });
    }

    private static string GetAlertMessage(int timeInSeconds)
    {
        // The singular word is used only for exactly 1; every other value, including 0, takes the
        // plural.
        return string.Format(AlertBaseMessage, timeInSeconds, timeInSeconds == 1 ? "seconde" : "seconden");
    }
    
    private class AlertDto
    {
        public int AlertCounter { get; set; }
        public AlertDialog Alert { get; set; }
        public string AlertMessage { get; set; }
    }
}
