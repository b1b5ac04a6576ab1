/*
 * Phone page for an account-creation KYC step that sends the hardware back button to the
 * account-creation flow's back command instead of the default page pop.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation.KYC;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation.KYC;

public partial class KycExpectedActivityPage : BaseContentPage
{
    public KycExpectedActivityPage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        // With any other or no binding context, the default back handling runs.
        if (BindingContext is KycExpectedActivityViewModel viewModel)
        {
            viewModel.AccountCreationManager.GoBackCommand.Execute(null);

            // This stops the default navigation
            return true;
        }

        // Otherwise, proceed with default/general behavior
        return base.OnBackButtonPressed();
    }
}
