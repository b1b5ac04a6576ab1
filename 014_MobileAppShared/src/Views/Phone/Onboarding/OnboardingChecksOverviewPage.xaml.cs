/*
 * Page whose code only builds its XAML-declared layout when constructed.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding;

public partial class OnboardingChecksOverviewPage : BaseContentPage
{
    public OnboardingChecksOverviewPage()
    {
        // Builds the controls declared in the page's XAML.
        InitializeComponent();
    }
}
