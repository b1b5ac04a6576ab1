/*
 * Code-behind for a phone page that only loads its XAML-defined layout.
 */
using MobileApp.Shared.ViewModels.Payconiq;

namespace MobileApp.Shared.Views.Phone.Payconiq;

public partial class PayconiqEnrollmentSelectBankAccountPage : BaseContentPage
{
	public PayconiqEnrollmentSelectBankAccountPage()
	{
		// Creates the controls declared in the matching XAML file.
		InitializeComponent();
	}
}
