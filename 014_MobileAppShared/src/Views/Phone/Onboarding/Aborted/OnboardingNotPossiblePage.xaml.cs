/*
 * Displays a MAUI page with compiled XAML that gives its base page the fixed view-model name
 * "OnboardingAbortedViewModel".
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingNotPossiblePage : BaseContentPage
    {
        public override string ViewModelName => "OnboardingAbortedViewModel";

        public OnboardingNotPossiblePage()
        {
            // Builds the page's controls from its XAML; they do not exist before this call.
            InitializeComponent();
        }
    }
}
