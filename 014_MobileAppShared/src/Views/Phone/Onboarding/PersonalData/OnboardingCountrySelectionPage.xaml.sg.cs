/*
 * Code-behind for a MAUI page whose XAML is compiled at build time and loaded when the page is
 * constructed.
 */
using Microsoft.Maui.Controls.Xaml;
#nullable enable
namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

[global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
public partial class OnboardingCountrySelectionPage : BaseContentPage
{
	public OnboardingCountrySelectionPage()
	{
		// Fields for named XAML elements stay null until this call builds the markup.
		InitializeComponent();
	}
}
