/*
 * Names a notification kind, linked to per-user settings and to the history records of that kind.
 */
using System.Collections.Generic;

namespace Domain.Entities
{
    public class Notification : BaseEntity
    {
        public string Name { get; set; } = null!;
        public ICollection<UserNotification> UserNotifications { get; set; } = null!;
        public ICollection<NotificationHistory> NotificationHistories { get; set; } = null!;

        public Notification() : base(false) { }
        /// <summary>
        /// Lets the caller decide whether an Id is generated.
        /// </summary>
        public Notification(bool newId) : base(newId) { }
    }
}
