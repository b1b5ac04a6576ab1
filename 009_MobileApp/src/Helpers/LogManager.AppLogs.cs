/*
 * Provides three interchangeable IAppLog sinks, and whichever sink is passed to LogManager
 * receives its calls. AppCenterLog sends errors to App Center Crashes and info events to
 * Analytics. DatabaseLog posts the same fields as a string dictionary through the app's
 * unauthenticated mobile API call. TextLog discards everything. Each sink rebuilds the device,
 * user and time properties on every call from Settings, CrossDeviceInfo, Utils and
 * App.CurrentUser.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MobileApp;
using MobileApp.Helpers;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.Permissions;
using System;
using System.Collections.Generic;

namespace MobileApp.Helpers
{
    public class AppCenterLog : IAppLog
    {
        public void LogError(System.Exception ex, string methodName, string ExtraMessage = null)
        {
            // A missing device reference, model or device details becomes an empty string.
            // PartyCode is null when no user is signed in, and ExtraMessage is passed as given.
            // ErrorDate uses local time with a 24-hour clock plus a designator, so 2:05 pm gives a
            // time part of "14:05 PM".
            Crashes.TrackError(ex, new Dictionary<string, string> { { "APP", Constants.AppName }, { "DeviceID", Settings.DeviceReference ?? "" }, {"DeviceModel", CrossDeviceInfo.Current.Model ?? ""}, {"DeviceInfo", Utils.GetDeviceDetailsForLogs() ?? ""}, {"ErrorDate", DateTime.Now.ToString("MM/dd/yyyy HH:mm tt") }, { "MethodName", methodName }, { "Message", ex.Message }, { "PartyCode", App.CurrentUser?.PartyCode }, { "ExtraMessage", ExtraMessage } });
        }
        public void LogInfo(string logName, string methodName, string ExtraMessage = null)
        {
            // Uses the same property set as LogError, except that the timestamp key is InfoDate
            // and there is no Message; logName becomes the Analytics event name.
            Analytics.TrackEvent(logName, new Dictionary<string, string> { { "APP", Constants.AppName }, { "DeviceID", Settings.DeviceReference ?? "" }, { "DeviceModel", CrossDeviceInfo.Current.Model ?? "" }, {"DeviceInfo", Utils.GetDeviceDetailsForLogs() ?? ""}, { "InfoDate", DateTime.Now.ToString("MM/dd/yyyy HH:mm tt") }, { "MethodName", methodName }, { "PartyCode", App.CurrentUser?.PartyCode }, { "ExtraMessage", ExtraMessage } });
        }
    }

    public class DatabaseLog : IAppLog
    {
        public void LogError(System.Exception ex, string methodName, string ExtraMessage = null)
        {
            // Unlike the App Center entry, this one carries a LogType marker and joins the stack
            // trace to the message in LogText; an exception that was never thrown has a null
            // StackTrace, which leaves just "message - ".
            Dictionary<string, string> MobileLog = new Dictionary<string, string>()
            {
                {"APP", Constants.AppName},
                {"DeviceID", Settings.DeviceReference ?? "" },
                {"LogType", "Error" },
                {"DeviceModel", CrossDeviceInfo.Current.Model ?? ""}, 
                {"DeviceInfo", Utils.GetDeviceDetailsForLogs() ?? ""},
                {"InfoDate", DateTime.Now.ToString("MM/dd/yyyy HH:mm tt") },
                { "MethodName", methodName },
                { "PartyCode", App.CurrentUser?.PartyCode },
                { "LogText", ex.Message + " - " + ex.StackTrace},
                { "ExtraMessage", ExtraMessage }
            };

            // Hands the dictionary to App's unauthenticated call together with the LogError
            // begin/end pair; nothing is returned to the caller.
            App.CallMobileApiUnauthenticatedAsync(App.MobileApi.BeginLogError, App.MobileApi.EndLogError, MobileLog);
        }

        public void LogInfo(string logName, string methodName, string ExtraMessage = null)
        {
            // Info entries have no exception text, so logName gets its own key, and LogType "Info"
            // separates them from errors.
            Dictionary<string, string> MobileLog = new Dictionary<string, string>()
            {
                {"APP", Constants.AppName},
                {"DeviceID", Settings.DeviceReference ?? "" },
                {"LogType", "Info" },
                {"DeviceModel", CrossDeviceInfo.Current.Model ?? ""}, 
                {"DeviceInfo", Utils.GetDeviceDetailsForLogs() ?? ""},
                {"InfoDate", DateTime.Now.ToString("MM/dd/yyyy HH:mm tt") },
                { "MethodName", methodName },
                { "PartyCode", App.CurrentUser?.PartyCode },
                { "logName", logName },
                { "ExtraMessage", ExtraMessage }
            };

            // Info entries go through the same begin/end pair as errors.
            App.CallMobileApiUnauthenticatedAsync(App.MobileApi.BeginLogError, App.MobileApi.EndLogError, MobileLog);
        }
    }

    /// <summary>
    /// Sink for when nothing should be recorded: both methods return immediately.
    /// </summary>
    public class TextLog : IAppLog
    {
        public void LogError(System.Exception ex, string methodName, string ExtraMessage = null)
        {
            return;
        }

        public void LogInfo(string logName, string methodName, string ExtraMessage = null)
        {
            return;
        }
    }
}
