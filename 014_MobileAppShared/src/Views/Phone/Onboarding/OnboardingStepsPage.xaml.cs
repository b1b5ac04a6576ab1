/*
 * Onboarding steps page; the constructor only loads its declared layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding;

public partial class OnboardingStepsPage : BaseContentPage
{
    public OnboardingStepsPage()
    {
        InitializeComponent();
    }
}
