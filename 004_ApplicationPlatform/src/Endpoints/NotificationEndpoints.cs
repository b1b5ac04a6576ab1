/*
 * URLs for deleting and updating a notification installation, built on every access from
 * AppConfigurations.APIUri plus /api/Notification/.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class NotificationEndpoints
    {
        public static string DeleteNotificationInstallationById => $"{Configuration.APIUri}/api/Notification/DeleteNotificationInstallationById";

        public static string UpdateNotificationInstallation => $"{Configuration.APIUri}/api/Notification/UpdateNotificationInstallation";
    }
}
