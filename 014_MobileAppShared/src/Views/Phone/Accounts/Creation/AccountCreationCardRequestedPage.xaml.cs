/*
 * Page code-behind that loads its compiled XAML layout and stops the system back button from
 * navigating away.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountCreationCardRequestedPage : BaseContentPage
{
    public AccountCreationCardRequestedPage()
    {
        InitializeComponent();
    }
    
    protected override bool OnBackButtonPressed()
    {
        // Reporting the back press as handled keeps the user on this page instead of returning to
        // the previous one.
        return true;
    }
}
