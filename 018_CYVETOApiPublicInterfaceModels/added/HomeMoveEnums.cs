namespace CYVETO.Api.PublicInterface.Models.HomeMove.Enums
{
    /// <summary>
    /// Journey types start at 1, so a missing value (0) is no journey type and
    /// ReferenceMatchRequest rejects it.
    /// </summary>
    public enum JourneyType
    {
        Landlord = 1,
        MoveIn,
        MoveOut,
        MoveWithin
    }

    /// <summary>
    /// No member is named by the callers; the number is kept as sent.
    /// </summary>
    public enum OccupancyState
    {
    }

    /// <summary>
    /// No member is named by the callers; the number is kept as sent.
    /// </summary>
    public enum StopProcessReason
    {
    }
}

namespace CYVETO.Api.PublicInterface.Models.HomeMove
{
    /// <summary>
    /// No member is named by the callers; the number is kept as sent.
    /// </summary>
    public enum ActionMoveResponseCode
    {
    }
}
