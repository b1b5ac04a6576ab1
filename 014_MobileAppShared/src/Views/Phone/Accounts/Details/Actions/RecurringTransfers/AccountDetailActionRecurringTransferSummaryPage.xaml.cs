
/*
 * Code-behind for a XAML-defined page built on BaseContentPage.
 */
namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

public partial class AccountDetailActionRecurringTransferSummaryPage : BaseContentPage
{
	#region Constructors

    public AccountDetailActionRecurringTransferSummaryPage()
	{
		// Loads the XAML markup; named controls exist only after this.
		InitializeComponent();
	}

	#endregion
}
