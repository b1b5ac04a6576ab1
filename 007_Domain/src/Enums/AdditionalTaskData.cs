namespace Domain.Enums
{
    /// <summary>
    /// Options for extra data to load along with a task.
    /// </summary>
    public enum AdditionalTaskData
    {
        Comments,
        Hitory,
        Subtasks,
        // No extra data.
        None,
        // The UI's name for Comments.
        Comment = Comments
    }
}
