/*
 * Route names for user notification settings: create, delete by id, fetch, list configurations and
 * update daily reminders. Each is equal to its identifier through nameof.
 */
namespace Application.Shared.Routes
{
    public static class UserNotificationRoutes
    {
        public const string CreateUserNotification = nameof(CreateUserNotification);
        public const string DeleteUserNotificationById = nameof(DeleteUserNotificationById);
        public const string GetUserNotification = nameof(GetUserNotification);
        public const string GetNotificationConfigurations = nameof(GetNotificationConfigurations);
        public const string UpdateDailyRemindersOfUserNotification = nameof(UpdateDailyRemindersOfUserNotification);
    }
}
