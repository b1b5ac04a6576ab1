/*
 * Route names for notification installations and push sending, each equal to its identifier
 * through nameof.
 */
namespace Application.Shared.Routes
{
    public static class NotificationRoutes
    {
        public const string DeleteNotificationInstallationById = nameof(DeleteNotificationInstallationById);
        public const string SendPushNotification = nameof(SendPushNotification);
        public const string UpdateNotificationInstallation = nameof(UpdateNotificationInstallation);
    }
}
