using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

/// <summary>
/// Page used to let the user process the different steps of the process of creation of an account.
/// </summary>
public partial class AccountCreationStepsPage : BaseContentPage
{
    public AccountCreationStepsPage()
    {
        // Loads the XAML layout, whose bindings expect an AccountCreationStepsViewModel binding
        // context.
        InitializeComponent();
    }
}
