namespace Application.MobileApp.Enums
{
    /// <summary>
    /// Tells the shared single-option picker which kind of choice it serves.
    /// </summary>
    public enum SingleOptionSelectionType
    {
        FolderForProject,
        FolderForTask,
        RepetitionType,
        Responsable,
        Role,
        TaskTimeFilter,
        FirstHourPicker,
        SecondHourPicker
    }
}
