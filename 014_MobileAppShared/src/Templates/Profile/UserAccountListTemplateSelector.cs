using ZalriFen.Frontend.Shared.Modules.UserAccount.Models;

namespace MobileApp.Shared.Templates.Profile
{
    /// <summary>
    ///     Template selector for displaying different types of user accounts in a list view.
    /// </summary>
    public class UserAccountListTemplateSelector : ListTemplateSelector<UserAccountSelectionModel>
    {
    }
}
