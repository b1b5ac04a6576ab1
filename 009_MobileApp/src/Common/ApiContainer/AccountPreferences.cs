/*
 * Notification preferences kept as three strings, each set to empty in the constructor so that a
 * newly built instance holds no null.
 */
namespace MobileApp.Common.ApiContainer
{
    public class AccountPreferences
    {
        public AccountPreferences()
        {
            NotificationCategories = string.Empty;
            NotificationEmails = string.Empty;
            NotificationSms = string.Empty;
        }

        public string NotificationCategories { get; set; }

        public string NotificationEmails { get; set; }

        public string NotificationSms { get; set; }
    }
}
