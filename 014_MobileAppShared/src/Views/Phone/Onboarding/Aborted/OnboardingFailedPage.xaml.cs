/*
 * Phone page for failed onboarding, reusing the aborted-onboarding view model.
 */
using MobileApp.Shared.ViewModels.Onboarding.Aborted;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted;

public partial class OnboardingFailedPage : BaseContentPage
{
    /// <summary>
    /// The name comes from OnboardingAbortedViewModel; no separate failed-page view model exists.
    /// </summary>
    public override string ViewModelName => nameof(OnboardingAbortedViewModel);

    public OnboardingFailedPage()
    {
        // Loads the layout declared in the paired XAML file.
        InitializeComponent();
    }
}
