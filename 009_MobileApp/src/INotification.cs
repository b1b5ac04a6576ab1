/*
 * Creates a notification from a title, a message and a goUserId value.
 */
namespace MobileApp {
    public interface INotification {
        void CreateNotification(string title, string message, int goUserId);
    }
}
