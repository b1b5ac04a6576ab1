/*
 * Hosts the income-source KYC step and sends the hardware back button to the account-creation
 * flow's back command when its view model is bound.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation.KYC;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation.KYC;

public partial class KycIncomeSourcePage : BaseContentPage
{
    public KycIncomeSourcePage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is KycIncomeSourceViewModel viewModel)
        {
            viewModel.AccountCreationManager.GoBackCommand.Execute(null);
            // Returning true marks the press as handled, so default navigation does not also pop
            // the page.
            return true;
        }

        // Without that view model, the default back behavior applies.
        return base.OnBackButtonPressed();
    }
}
