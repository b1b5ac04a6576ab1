/*
 * Read model for a user notification, copied from the UserNotification entity.
 */
using Application.Shared.BaseResponses;
using Domain.Entities;

namespace Application.Shared.UserNotificationResponses
{
    public class GetUserNotificationResponse : BaseResponse
    {
        public string NotificationId { get; set; }
        public string FirstDailyReminder { get; set; }
        public string SecondDailyReminder { get; set; }

        public GetUserNotificationResponse() : base() { }

        /// <summary>
        /// Id comes from userNotification.Id, while NotificationId is copied as a separate value
        /// and need not equal it. A null entity throws on the Id read.
        /// </summary>
        public GetUserNotificationResponse(UserNotification userNotification) : base(userNotification.Id)
        {
            NotificationId = userNotification.NotificationId;
            FirstDailyReminder = userNotification.FirstDailyReminder;
            SecondDailyReminder = userNotification.SecondDailyReminder;
        }
    }
}
