/*
 * Code-behind for a page that loads its XAML layout and blocks the hardware back button.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation;


namespace MobileApp.Shared.Views.Phone.Accounts.Creation;


public partial class AccountCreationCompletedPage : BaseContentPage
{
    public AccountCreationCompletedPage()
    {
        InitializeComponent();
    }


    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press handled, so no back navigation happens.
        return true;
    }
}
