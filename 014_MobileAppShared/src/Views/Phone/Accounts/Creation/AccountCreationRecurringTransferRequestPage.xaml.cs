/*
 * Page whose XAML is loaded on construction and which ignores the hardware back button.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountCreationRecurringTransferRequestPage : BaseContentPage
{
    public AccountCreationRecurringTransferRequestPage()
    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so navigation does not leave this page.
        return true;
    }
}
