/*
 * Per-user settings for one notification kind, holding up to two daily reminder values as strings.
 */
namespace Domain.Entities
{
    public class UserNotification : BaseEntity
    {
        public string? FirstDailyReminder { get; set; }
        public Notification Notification { get; set; } = null!;
        public string NotificationId { get; set; } = null!;
        public string? SecondDailyReminder { get; set; }
        public User User { get; set; } = null!;
        public string UserId { get; set; } = null!;
        public UserNotification() : base(false) { }
        /// <summary>
        /// newId is passed through rather than fixed to true, so the caller decides whether an Id
        /// is generated.
        /// </summary>
        public UserNotification(string? firstDailyReminder, bool newId, string notificationId, string? secondDailyReminder, string userId) : base(newId)
        {
            FirstDailyReminder = firstDailyReminder;
            NotificationId = notificationId;
            SecondDailyReminder = secondDailyReminder;
            UserId = userId;
        }
    }
}
