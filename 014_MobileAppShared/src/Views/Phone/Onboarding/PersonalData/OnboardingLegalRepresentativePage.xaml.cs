/*
 * Code-behind page whose constructor only builds its XAML-defined layout via InitializeComponent.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

public partial class OnboardingLegalRepresentativePage : BaseContentPage
{
    public OnboardingLegalRepresentativePage()
    {
        InitializeComponent();
    }
}
