/*
 * Page whose XAML is compiled at build time and loaded by the constructor through
 * InitializeComponent.
 */
using MobileApp.Shared.ViewModels.Registration;

namespace MobileApp.Shared.Views.Phone.Registration;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RegistrationNoCustomerYetPage : BaseContentPage
{
	public RegistrationNoCustomerYetPage()
	{
		InitializeComponent();
	} 
}
