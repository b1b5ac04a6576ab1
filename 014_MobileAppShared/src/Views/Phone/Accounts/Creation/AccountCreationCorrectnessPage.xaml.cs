/*
 * Routes the hardware back press to the account creation manager's go-back command when bound to
 * the correctness view model, otherwise default handling.
 */
using Microsoft.Maui.Controls;
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountCreationCorrectnessPage : BaseContentPage
{
	public AccountCreationCorrectnessPage()
	{
		InitializeComponent();
	}

	protected override bool OnBackButtonPressed()
	{
		if (BindingContext is AccountCreationCorrectnessViewModel viewModel)
		{
			viewModel.AccountCreationManager.GoBackCommand.Execute(null);
			// Returning true marks the press handled, so MAUI does not also pop the page.
			return true;
		}

		return base.OnBackButtonPressed();
	}
}
