/*
 * Stores one notification sent to a user: its content, kind, related resource and parent ids,
 * sender, time, and whether it has been reviewed.
 */
using System;

namespace Domain.Entities
{
    public class NotificationHistory : BaseEntity
    {
        public string? Content { get; set; }
        public string? ContentType { get; set; }
        public DateTime Created { get; set; }
        public User Creator { get; set; } = null!;
        public string? CreatorId { get; set; }
        public bool IsReviewed { get; set; }
        public Notification NotificationType { get; set; } = null!;
        public string NotificationTypeId { get; set; } = null!;
        /// <summary>
        /// ParentId and ResourceId are plain strings with no typed reference here, so nothing in
        /// this class ties them to an entity kind.
        /// </summary>
        public string? ParentId { get; set; }
        public string? ResourceId { get; set; }
        public User User { get; set; } = null!;
        public string UserId { get; set; } = null!;
        /// <summary>
        /// Leaves Id and every string null and IsReviewed false.
        /// </summary>
        public NotificationHistory() : base(false) { }
        /// <summary>
        /// Takes non-nullable strings but stores them into mostly nullable properties; the User,
        /// Creator and NotificationType references are not set.
        /// </summary>
        public NotificationHistory(
            string content,
            string contentType,
            DateTime created,
            string creatorId,
            string notificationTypeId,
            string parentId,
            string resourceId,
            bool isReviewed,
            string userId
            ) : base(true)
        {
            Content = content;
            ContentType = contentType;
            Created = created;
            CreatorId = creatorId;
            IsReviewed = isReviewed;
            NotificationTypeId = notificationTypeId;
            ParentId = parentId;
            ResourceId = resourceId;
            UserId = userId;
        }
    }
}
