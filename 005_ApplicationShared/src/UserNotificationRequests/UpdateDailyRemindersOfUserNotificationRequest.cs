/*
 * Replaces the two daily reminder strings of the user notification named by the base Id. It has
 * the same shape as the create request, and its constructor sets both reminders, with id last.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.UserNotificationRequests
{
    public class UpdateDailyRemindersOfUserNotificationRequest: BaseByIdRequest
    {
        public string FirstDailyReminder { get; set; }
        public string SecondDailyReminder { get; set; }

        public UpdateDailyRemindersOfUserNotificationRequest() : base() { }

        public UpdateDailyRemindersOfUserNotificationRequest(
            string firstDailyReminder,
            string secondDailyReminder,
            string id
        ): base(id)
        {
            FirstDailyReminder = firstDailyReminder;
            SecondDailyReminder = secondDailyReminder;
        }
    }
}
