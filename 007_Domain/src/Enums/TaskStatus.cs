namespace Domain.Enums
{
    /// <summary>
    /// Implicit values: Finished is 0 and Pending is 1.
    /// </summary>
    public enum TaskStatus
    {
        Finished,
        Pending,
        // Names the UI uses for the same states.
        Completed = Finished,
        Scheduled = Finished,
        NotFinished = Pending
    }
}
