/*
 * Key strings for notification data; the Remote keys are read from message data payloads and
 * intent extras by the messaging service and MainActivity.
 */
namespace MobileApp.Platforms.Android.Notifications;

public static class IntentExtrasKeys
{
    // google
    public static string NotificationTitle { get; }=
            "notification_title";

    public static string NotificationMessage { get; } =
        "notification_message";

    public static string RemoteNotificationMessage { get; } =
        "message";

    public static string RemoteNotificationItemId { get; } =
        "itemId";

    public static string RemoteNotificationOption { get; } =
        "options";
}
