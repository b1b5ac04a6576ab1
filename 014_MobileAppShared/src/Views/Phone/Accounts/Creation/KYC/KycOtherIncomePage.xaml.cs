/*
 * Sends the hardware back button through the view model's account-creation back command when one
 * is bound.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation.KYC;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation.KYC;

public partial class KycOtherIncomePage
{
    public KycOtherIncomePage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is KycOtherIncomeViewModel viewModel)
        {
            viewModel.AccountCreationManager.GoBackCommand.Execute(null);
            // Returning true marks the press as handled, so the default back navigation does not
            // also run.
            return true;
        }

        return base.OnBackButtonPressed();
    }
}
