/*
 * Four kinds of change, numbered 0 to 3, followed by alias names that share those values.
 */
namespace Domain.Enums
{
    public enum UpdateType
    {
        AddElement,
        RemoveElement,
        UpdateAllRecurenceTask,
        UpdateSingleTask,
        // Names the UI uses for the same kinds.
        Add = AddElement,
        /// <summary>
        /// ToString on a shared value may return any of its names, so compare values, not strings.
        /// </summary>
        Create = AddElement,
        Creation = AddElement,
        Subtract = RemoveElement,
        Delete = RemoveElement,
        All = UpdateAllRecurenceTask,
        AllRecurence = UpdateAllRecurenceTask,
        Single = UpdateSingleTask,
        JustThis = UpdateSingleTask
    }
}
