namespace MobileApp.Common.Enums
{
    /// <summary>
    /// NotLicensed is 0, so an unset state reads as not licensed rather than as CheckError.
    /// </summary>
    public enum PaidAppState
    {
        NotLicensed = 0,
        Licensed = 1,
        CheckError = 2,

        // The Android head's names for a state the check could not settle (failed, or not answered in time).
        Error = CheckError,
        UPDATE_TIMEOUT = CheckError
    }
}
