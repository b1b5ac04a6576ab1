/*
 * Page code-behind that builds its compiled XAML markup and keeps the hardware back button from
 * leaving the page.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountCreationCardRequestPage : BaseContentPage
{
    public AccountCreationCardRequestPage()
    {
        InitializeComponent();
    }
    
    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the press as handled, so navigation does not pop this page.
        return true;
    }
}
