/*
 * Onboarding welcome page; the constructor only loads its declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding;

public partial class OnboardingWelcomePage : BaseContentPage
{
    public OnboardingWelcomePage()
    {
        InitializeComponent();
    }
}
