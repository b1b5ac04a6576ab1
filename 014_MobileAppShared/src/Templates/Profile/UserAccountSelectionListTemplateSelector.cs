namespace MobileApp.Shared.Templates.Profile
{
    /// <summary>
    ///     Template selector for selecting a user account in a list view.
    /// </summary>
    public class UserAccountSelectionListTemplateSelector : UserAccountListTemplateSelector
    {
    }
}
