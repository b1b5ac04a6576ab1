using MobileApp.Shared.Resources.Languages;
using DrameLix.Core.Standards;
using DrameLix.MobileWebFramework.Core.Standards.Maui;
using ZalriFen.Clients.Frontend.Shared.Services.Payments;

namespace MobileApp.Shared.Views.Phone.Accounts.Details.Actions.RecurringTransfers;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AccountDetailActionRecurringTransferSummaryPage : BaseContentPage
{
	#region Constructors

    public AccountDetailActionRecurringTransferSummaryPage()
	{
		// Builds the controls declared in the XAML; named elements stay null until this has run.
		InitializeComponent();
	}

	#endregion
}
