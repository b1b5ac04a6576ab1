namespace CYVETO.Api.PublicInterface.Models
{
    /// <summary>
    /// Outcome of a meter read submission. Accepted is the default, kept when no validation
    /// message maps to another code.
    /// </summary>
    public enum MeterReadResponseCode
    {
        Accepted,
        Collections,
        DuplicateReading,
        Error,
        MeterNotUpdateable,
        MeterReadingNonBillable,
        ReadHigherThanExpected,
        ReadTooLow,
        RejectedAboveThreshold,
        RejectedDuplicateRead,
        RejectedLower,
        RejectedWrongDigits,
        TooManyDigits,
        UnknownError
    }

    /// <summary>
    /// State of one health check; no member is named by the callers.
    /// </summary>
    public enum HealthCheckStatus
    {
    }
}
