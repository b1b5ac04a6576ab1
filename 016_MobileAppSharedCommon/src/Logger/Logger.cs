/*
 * Sends errors to App Center Crashes, and info and warning messages to App Center Analytics as
 * events.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;

namespace MobileApp.Shared.Common.Logger
{
    public class Logger : ILogger
    {
        public void Debug(string msg)
        {

        }

        public void Error(Exception ex)
        {
            Crashes.TrackError(ex);
        }

        public void Error(Exception ex, string contextInfo)
        {
            // The context string is attached as a single "Context" property on the error report.
            Crashes.TrackError(ex, new Dictionary<string, string>
            {
                {"Context", contextInfo }
            });
        }

        public void Info(string msg)
        {
            Analytics.TrackEvent(msg);
        }

        public void Info(string msg, string context)
        {
            Analytics.TrackEvent(msg, new Dictionary<string, string>
            {
                {"Context", context }
            });
        }

        public void Info(string msg, IDictionary<string, string> properties)
        {
            // The caller's dictionary is passed straight through as the event's properties.
            Analytics.TrackEvent(msg, properties);
        }

        public void Warn(string msg)
        {
            // Warnings share the event stream with info messages and are told apart only by the
            // "Warning: " prefix on the event name, so "low disk" becomes "Warning: low disk".
            Analytics.TrackEvent("Warning: "+msg);
        }

        public void Warn(string msg, string context)
        {
            Analytics.TrackEvent("Warning: " + msg, new Dictionary<string, string>
            {
                {"Context", context }
            });
        }
    }
}
