namespace Domain.Enums
{
    /// <summary>
    /// Distinguishes editing one occurrence from editing a whole recurring series, as well as
    /// adding and removing elements.
    /// </summary>
    public enum UpdateType
    {
        AddElement,
        RemoveElement,
        UpdateAllRecurenceTask,
        UpdateSingleTask
    }
}
