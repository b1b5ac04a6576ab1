/*
 * Turns a report status into display text through a single switch extension method.
 */
namespace MobileApp.Contracts.Enums
{
    public static class ReportStatusExtensions
    {
        public static string ToFriendlyString(this ReportStatus status)
        {
            switch (status)
            {
                case ReportStatus.NotRequired:
                    return "Not Required";
                case ReportStatus.Complete:
                    return "Completed";
                case ReportStatus.Started:
                    return "In Progress";
                case ReportStatus.Unstarted:
                    return "Not started";
                case ReportStatus.Overdue:
                    return "Incomplete & Overdue";
                // PendingReview, and any number cast to the enum outside the named values, gets an
                // empty string rather than text.
                default:
                    return string.Empty;
            }
        }
    }
}
