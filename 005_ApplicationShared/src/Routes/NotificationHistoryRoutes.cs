/*
 * Route names for notification history: a pending count, the personal history list and a status
 * update. Each value is its own identifier.
 */
namespace Application.Shared.Routes
{
    public static class NotificationHistoryRoutes
    {
        public const string GetPendingPersonalNotificationCount = nameof(GetPendingPersonalNotificationCount);
        public const string GetPersonalNotificationHistories = nameof(GetPersonalNotificationHistories);
        public const string UpdateStatus = nameof(UpdateStatus);
    }
}
