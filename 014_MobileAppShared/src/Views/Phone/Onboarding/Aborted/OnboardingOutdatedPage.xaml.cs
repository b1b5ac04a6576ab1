/*
 * Compiled XAML page code-behind that names its view model for the base page and loads its XAML
 * content when constructed.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Onboarding.Aborted;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnboardingOutdatedPage : BaseContentPage
    {
        /// <summary>
        /// Names the aborted-onboarding view model rather than an outdated-specific one.
        /// </summary>
        public override string ViewModelName => nameof(OnboardingAbortedViewModel);

        public OnboardingOutdatedPage() { InitializeComponent(); }
    }
}
