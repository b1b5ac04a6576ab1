/*
 * Phone page code-behind that builds its XAML layout and names its view model for the base page.
 */
using MobileApp.Shared.ViewModels.Onboarding.Aborted;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted;

public partial class OnboardingTaxibilityAbortedPage : BaseContentPage
{
    /// <summary>
    /// Returns the name of the shared aborted-onboarding view model, not one specific to
    /// taxibility.
    /// </summary>
    public override string ViewModelName => nameof(OnboardingAbortedViewModel);

    public OnboardingTaxibilityAbortedPage()
    {
        InitializeComponent();
    }
}
