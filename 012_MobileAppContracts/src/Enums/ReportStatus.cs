namespace MobileApp.Contracts.Enums
{
    /// <summary>
    /// Numeric values run from NotRequired at zero to Complete at four; a default instance reads as
    /// NotRequired.
    /// </summary>
    public enum ReportStatus
    {
        NotRequired = 0,
        Unstarted = 1,
        Started = 2,
        Overdue = 3,
        Complete = 4
    }
}
