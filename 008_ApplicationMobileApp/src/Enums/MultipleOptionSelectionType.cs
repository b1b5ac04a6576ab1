namespace Application.MobileApp.Enums
{
    /// <summary>
    /// Selects which multi-option picker behaviour a shared popup applies.
    /// </summary>
    public enum MultipleOptionSelectionType
    {
        CollaboratorFilter,
        // Names the UI uses for the same choice.
        MultipleSelection = CollaboratorFilter,
        Collaborator = CollaboratorFilter
    }
}
