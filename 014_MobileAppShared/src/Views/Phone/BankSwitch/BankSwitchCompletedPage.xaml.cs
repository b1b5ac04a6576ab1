/*
 * Page code-behind whose constructor only builds the layout declared in its XAML.
 */
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchCompletedPage : BaseContentPage
{
	public BankSwitchCompletedPage()
	{
		InitializeComponent();
	}
}
