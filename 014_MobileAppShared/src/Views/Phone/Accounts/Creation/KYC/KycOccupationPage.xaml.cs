/*
 * Phone page for the occupation step of account creation that sends the hardware back button to
 * the view model's account creation manager.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation.KYC;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation.KYC;

public partial class KycOccupationPage : BaseContentPage
{
    public KycOccupationPage() 
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if(BindingContext is KycOccupationViewModel viewModel)
        {
            viewModel.AccountCreationManager.GoBackCommand.Execute(null);
            // Returning true marks the press as handled, so the default back navigation does not
            // also run.
            return true;
        }

        return base.OnBackButtonPressed();
    }
}
