/*
 * Code-behind for a MAUI page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OnboardingItsmeStartPage : BaseContentPage
{
	public OnboardingItsmeStartPage()
	{
		InitializeComponent();
	}
}
