/*
 * MAUI page for the account creation conditions step that sends the hardware back button to the
 * view model's account creation manager instead of default navigation.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountCreationConditionsPage : BaseContentPage
{
	public AccountCreationConditionsPage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is ViewModels.Accounts.Creation.AccountCreationConditionsViewModel viewModel)
        {
            viewModel.AccountCreationManager.GoBackCommand.Execute(null);
            // Returning true marks the press as handled, so the platform does not also pop the
            // page.
            return true;
        }
        // Without that view model, default back behaviour applies.
        return base.OnBackButtonPressed();
    }
}
