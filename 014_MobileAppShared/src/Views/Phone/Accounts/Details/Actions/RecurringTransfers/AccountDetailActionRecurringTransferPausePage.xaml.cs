/*
 * Phone page code-behind whose only logic is a constructor that builds the XAML-declared content
 * on top of BaseContentPage.
 */
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.RecurringTransfers;
using System.Diagnostics.CodeAnalysis;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers
{
	[SuppressMessage("Major Code Smell", "S110:Inheritance tree of classes should not be too deep", Justification = "Superclasses are part of the framework")]
	public partial class AccountDetailActionRecurringTransferPausePage : BaseContentPage
	{
		public AccountDetailActionRecurringTransferPausePage()
		{
			// The generated partial half creates the XAML-declared controls here, so code that
			// uses those controls must run after this call.
			InitializeComponent();
		}
	}
}
