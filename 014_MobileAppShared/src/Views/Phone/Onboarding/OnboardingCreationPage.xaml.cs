/*
 * Onboarding creation page; the constructor only loads its declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding;

public partial class OnboardingCreationPage : BaseContentPage
{
    public OnboardingCreationPage()
    {
        InitializeComponent();
    }
}
