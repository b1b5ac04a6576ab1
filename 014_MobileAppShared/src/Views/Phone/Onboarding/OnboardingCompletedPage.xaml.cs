/*
 * Final onboarding page; the constructor only loads its declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding;

public partial class OnboardingCompletedPage : BaseContentPage
{
    public OnboardingCompletedPage()
    {
        InitializeComponent();
    }
}
