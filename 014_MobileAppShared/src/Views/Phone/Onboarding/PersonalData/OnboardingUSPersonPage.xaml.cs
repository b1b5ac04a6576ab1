/*
 * Code-behind for a personal-data onboarding page that only builds its XAML-declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

public partial class OnboardingUSPersonPage : BaseContentPage
{
	public OnboardingUSPersonPage()
	{
		InitializeComponent();
	}
}
