/*
 * Page built from its XAML layout that ignores the hardware back button.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountCreationCheckingRequestPage : BaseContentPage {

    public AccountCreationCheckingRequestPage() {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed() {
        // Returning true marks the press handled, so navigation back never happens.
        return true;
    }
}
