namespace Domain.Enums
{
    /// <summary>
    /// Implicit values: Finished is 0 and Pending is 1.
    /// </summary>
    public enum TaskStatus
    {
        Finished,
        Pending
    }
}
