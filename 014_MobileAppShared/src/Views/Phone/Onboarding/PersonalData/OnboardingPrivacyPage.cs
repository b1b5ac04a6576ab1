/*
 * Page code-behind that only loads its compiled XAML layout.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OnboardingPrivacyPage: BaseContentPage
{
    public OnboardingPrivacyPage()
    {
        // Named XAML elements stay unset until this runs.
        InitializeComponent();
    }
}
