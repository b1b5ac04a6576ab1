/*
 * Phone page whose constructor just loads the layout declared in its paired XAML markup.
 */
using MobileApp.Shared.ViewModels.Accounts.Creation;

namespace MobileApp.Shared.Views.Phone.Accounts.Creation;

public partial class AccountTypeSelectionPage : BaseContentPage
{
	public AccountTypeSelectionPage()
	{
		InitializeComponent();
	}
}
