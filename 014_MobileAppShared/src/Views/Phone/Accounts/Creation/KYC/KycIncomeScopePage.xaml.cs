/*
 * Routes the page's hardware back press to the account-creation flow's go-back command whenever
 * its income-scope view model is bound.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Creation.KYC;

public partial class KycIncomeScopePage : BaseContentPage
{
    public KycIncomeScopePage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is ViewModels.Accounts.Creation.KYC.KycIncomeScopeViewModel vm)
        {
            vm.AccountCreationManager.GoBackCommand.Execute(null);
            // Returning true marks the press handled, so the default page pop does not also run.
            return true;
        }
        return base.OnBackButtonPressed();
    }
}
