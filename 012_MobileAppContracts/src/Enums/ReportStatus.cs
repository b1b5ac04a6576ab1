namespace MobileApp.Contracts.Enums
{
    /// <summary>
    /// Numeric values run from NotRequired at zero to PendingReview at five; a default instance reads as
    /// NotRequired.
    /// </summary>
    public enum ReportStatus
    {
        NotRequired = 0,
        Unstarted = 1,
        Started = 2,
        Overdue = 3,
        Complete = 4,
        PendingReview = 5,
        Completed = Complete
    }
}
