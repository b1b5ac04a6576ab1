
/*
 * Phone page code-behind whose only work is loading its XAML layout.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

public partial class AccountDetailActionRecurringTransferPeriodPage : BaseContentPage
{
	public AccountDetailActionRecurringTransferPeriodPage()
	{
		// Creates the controls declared in the paired XAML markup.
		InitializeComponent();
	}
}
