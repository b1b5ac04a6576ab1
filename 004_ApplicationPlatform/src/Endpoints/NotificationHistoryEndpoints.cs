/*
 * URLs for the notification history API, rebuilt from AppConfigurations.APIUri on each read; the
 * property names end in Async, but the routes they produce do not carry that suffix.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public class NotificationHistoryEndpoints
    {
        public static string GetPersonalNotificationHistoriesAsync => $"{Configuration.APIUri}/api/NotificationHistory/GetPersonalNotificationHistories";

        public static string GetPendingPersonalNotificationCountAsync => $"{Configuration.APIUri}/api/NotificationHistory/GetPendingPersonalNotificationCount";

        public static string UpdateStatusAsync => $"{Configuration.APIUri}/api/NotificationHistory/UpdateStatus";
    }
}
