/*
 * Single route name for broadcasting a real-time notification, set through nameof.
 */
namespace Application.Shared.Routes
{
    public static class RealTimeNotificationRoutes
    {
        public const string BroadcastRealTimeNotification = nameof(BroadcastRealTimeNotification);
    }
}
