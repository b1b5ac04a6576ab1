/*
 * Routes the hardware back press to the account creation manager's back command whenever the page
 * is bound to the privacy view model.
 */
using MobileApp.Shared.Managers;
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountCreationPrivacyPage : BaseContentPage
{
	public AccountCreationPrivacyPage()
	{
		InitializeComponent();
	}

    protected override bool OnBackButtonPressed()
    {        
        if (BindingContext is AccountCreationPrivacyViewModel model)
        {
            model.AccountCreationManager.GoBackCommand.Execute(null);

            // Returning true marks the press handled, so the platform doesn't pop the page itself.
            return true;
        }

        // A null or other binding context falls back to default back navigation.
        return base.OnBackButtonPressed();
    }

}
