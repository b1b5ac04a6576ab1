/*
 * Page that loads its XAML layout and overrides the hardware back button.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountCreationBankSwitchRequestPage : BaseContentPage
{
    public AccountCreationBankSwitchRequestPage()
    {
        InitializeComponent();
    }
    
    protected override bool OnBackButtonPressed()
    {
        // True marks the press handled, so no back navigation occurs.
        return true;
    }
}
