/*
 * Two values, Register and Unregister, choose which notification action is taken.
 */
namespace MobileApp
{
    public enum NotificationAction{
        Register,
        Unregister
    }
}
