/*
 * Creates a user notification with two daily reminder strings, and the base Id names its target.
 * The constructor takes the reminders first and passes id, which comes last, to the base.
 */
using Application.Shared.BaseRequests;

namespace Application.Shared.UserNotificationRequests
{
    public class CreateUserNotificationRequest: BaseByIdRequest
    {
        public string FirstDailyReminder { get; set; }
        public string SecondDailyReminder { get; set; }

        public CreateUserNotificationRequest() : base() { }

        public CreateUserNotificationRequest(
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
