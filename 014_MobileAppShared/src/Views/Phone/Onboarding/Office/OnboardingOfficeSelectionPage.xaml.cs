/*
 * Code-behind for an onboarding page whose constructor only builds its XAML-declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding.Office;

public partial class OnboardingOfficeSelectionPage : BaseContentPage
{
	public OnboardingOfficeSelectionPage()
	{
		InitializeComponent();
	}
}
