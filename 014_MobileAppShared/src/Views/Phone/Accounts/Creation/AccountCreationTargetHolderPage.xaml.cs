/*
 * Phone page whose constructor only builds the layout declared in its XAML.
 */
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountCreationTargetHolderPage : BaseContentPage
{
    public AccountCreationTargetHolderPage()
    {
        // Creates the XAML-declared controls; none exist before this call.
        InitializeComponent();
    }
}
