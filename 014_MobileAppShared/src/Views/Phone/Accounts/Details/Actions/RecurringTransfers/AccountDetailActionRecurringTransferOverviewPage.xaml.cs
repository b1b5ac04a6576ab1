/*
 * Phone page code-behind whose layout and bindings come from its paired XAML markup.
 */
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

public partial class AccountDetailActionRecurringTransferOverviewPage
{
    public AccountDetailActionRecurringTransferOverviewPage()
    {
        // Builds the controls declared in the XAML; without this call the page renders empty.
        InitializeComponent();
    }
}
