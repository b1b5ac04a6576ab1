/*
 * Sends a message tagged with a fixed prefix and a topic to Sentry at a chosen level.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic.Services;
using Sentry;

namespace MobileApp.Logic;

/// <summary>
/// Sends tagged messages to Sentry. Example: topic "DataVersionNetwork", message "x" gives
/// "TELMERIX-MONITOR $DataVersionNetwork$ x".
/// </summary>
public static class MonitoringManager
{
    public const string MonitoringPrefix = "TELMERIX-MONITOR ";
    public const string TopicSeparator = "$";
    public const string DataVersionNetworkTopic = "DataVersionNetwork";

    public enum MonitoringLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }

    public static void MonitorLog(string topic, string message, MonitoringLevel monitoringLevel)
    {
        var identifier = MonitoringPrefix + TopicSeparator + topic + TopicSeparator + " " + message;
        // The cast maps by numeric value, so MonitoringLevel must keep the order Debug to Fatal to
        // match SentryLevel's values 0 to 4.
        SentrySdk.CaptureMessage(identifier, (SentryLevel)monitoringLevel);
    }
}
