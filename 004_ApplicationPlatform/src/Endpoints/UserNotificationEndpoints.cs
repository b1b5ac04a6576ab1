/*
 * URLs for a user's notification settings under /api/UserNotification/, each rebuilt from
 * AppConfigurations.APIUri on every read.
 */
using Configuration = Application.Platform.Configurations.AppConfigurations;

namespace Application.Platform.Endpoints
{
    public static class UserNotificationEndpoints
    {
        /// <summary>
        /// The plural property names build singular routes such as CreateUserNotification and
        /// DeleteUserNotificationById.
        /// </summary>
        public static string CreateUserNotifications => $"{Configuration.APIUri}/api/UserNotification/CreateUserNotification";

        public static string DeleteUserNotifications => $"{Configuration.APIUri}/api/UserNotification/DeleteUserNotificationById";

        public static string GetUserNotifications => $"{Configuration.APIUri}/api/UserNotification/GetUserNotification";

        public static string GetNotificationConfigurations => $"{Configuration.APIUri}/api/UserNotification/GetNotificationConfigurations";

        public static string UpdateDailyRemindersOfUserNotification => $"{Configuration.APIUri}/api/UserNotification/UpdateDailyRemindersOfUserNotification";
    }
}
