/*
 * Sends the hardware back button through the bound view model's account-creation flow rather than
 * default page navigation.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation.KYC;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation.KYC;

public partial class KycSecondaryProfessionPage : BaseContentPage
{
    public KycSecondaryProfessionPage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is KycSecondaryProfessionViewModel vm)
        {
            vm.AccountCreationManager.GoBackCommand.Execute(null);
            // Returning true marks the press as handled, so the default back navigation does not
            // also run.
            return true;
        }
        return base.OnBackButtonPressed();
    }
}
