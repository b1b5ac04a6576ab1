/*
 * Page class whose constructor only builds its XAML-declared content.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding
{
    public partial class OnboardingAgreementPage : BaseContentPage
    {
        public OnboardingAgreementPage()
        {
            InitializeComponent();
        }
    }
}
