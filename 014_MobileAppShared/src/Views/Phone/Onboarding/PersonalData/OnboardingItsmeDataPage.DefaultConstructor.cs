/*
 * Parameterless constructor for the page; it only calls InitializeComponent to set up its
 * components.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

public partial class OnboardingItsmeDataPage : BaseContentPage
{
    public OnboardingItsmeDataPage()
    {
        InitializeComponent();
    }
}
