/*
 * Phone page code-behind whose constructor only loads its XAML-defined layout.
 */
using MobileApp.Shared.ViewModels.BankSwitch;

namespace MobileApp.Shared.Views.Phone.BankSwitch;

public partial class BankSwitchAccountTypePage : BaseContentPage
{
	public BankSwitchAccountTypePage()
	{
		InitializeComponent();
	}
}
