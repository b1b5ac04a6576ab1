/*
 * Turns a NotificationHistory entity into a flat response. The entity id goes to BaseResponse, and
 * every other shown field is copied across unchanged, including the review flag and the parent,
 * resource, creator and user ids.
 */
using Application.Shared.BaseResponses;
using Domain.Entities;
using System;

namespace Application.Shared.NotificationHistoryResponses
{
    public class NotificationHistoriesResponse : BaseResponse
    {
        public string Content { get; set; }
        public string ContentType { get; set; }
        public DateTime Created { get; set; }
        public string CreatorId { get; set; }
        public bool IsReviewed { get; set; }
        public string NotificationTypeId { get; set; }
        public string ParentId { get; set; }
        public string ResourceId { get; set; }
        public string UserId { get; set; }


        public NotificationHistoriesResponse()
        {
        }

        /// <summary>
        /// The argument must be non-null. Its Id is read in the base call before anything else, so
        /// a null entity throws NullReferenceException before any field is set.
        /// </summary>
        public NotificationHistoriesResponse(NotificationHistory notificationHistory) : base(notificationHistory.Id)
        {
            Content = notificationHistory.Content;
            ContentType = notificationHistory.ContentType;
            Created = notificationHistory.Created;
            CreatorId = notificationHistory.CreatorId;
            IsReviewed = notificationHistory.IsReviewed;
            NotificationTypeId = notificationHistory.NotificationTypeId;
            ParentId = notificationHistory.ParentId;
            ResourceId = notificationHistory.ResourceId;
            UserId = notificationHistory.UserId;
        }
    }
}
