/*
 * Phone page whose code-behind only builds the layout declared in its build-time-compiled XAML.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Profile.Beneficiaries;

namespace MobileApp.Shared.Views.Phone.Profile.Beneficiaries;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileBeneficiaryListPage : BaseContentPage
{
	public ProfileBeneficiaryListPage()
	{
		// Named XAML elements stay unset until this call returns.
		InitializeComponent();
	}
}
