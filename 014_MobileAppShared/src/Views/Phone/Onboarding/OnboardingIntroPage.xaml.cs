/*
 * Onboarding intro page; the constructor only loads its declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding;

public partial class OnboardingIntroPage : BaseContentPage
{
    public OnboardingIntroPage()
    {
        InitializeComponent();
    }
}
