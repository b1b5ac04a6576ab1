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
        ProjectDetails,
        // Names the UI uses for the same popups.
        Edition = FolderForm,
        PortfolioForm = FolderForm,
        Details = FolderDetails,
        PortfolioDetails = FolderDetails,
        SubfolderForm = ProjectForm,
        SubfolderDetails = ProjectDetails
    }
}
