namespace Application.MobileApp.Events
{
    /// <summary>
    /// Identifies which popup raised or should receive an event.
    /// </summary>
    public enum PopupName
    {
        FolderDetails,
        FolderForm,
        ProjectForm,
        ProjectDetails
    }
}
