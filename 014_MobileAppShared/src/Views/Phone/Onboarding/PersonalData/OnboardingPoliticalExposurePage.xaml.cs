/*
 * Code-behind for a XAML page, compiled ahead of time, that only loads its markup when
 * constructed.
 */
namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilation(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class OnboardingPoliticalExposurePage : global::MobileApp.Shared.Views.BaseContentPage
    {
        public OnboardingPoliticalExposurePage()
        {
            // This builds the controls declared in the page's XAML, so any code using them must
            // come after it.
            InitializeComponent();
        }
    }
}
