/*
 * Code-behind for a XAML page that loads its markup and names OnboardingAbortedViewModel as its
 * view model.
 */
using MobileApp.Shared.ViewModels.Onboarding.Aborted;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted;

public partial class OnboardingOutsideBelgiumPage : BaseContentPage
{
    /// <summary>
    /// nameof keeps this string in step if the view model class is renamed.
    /// </summary>
    public override string ViewModelName => nameof(OnboardingAbortedViewModel);

    public OnboardingOutsideBelgiumPage()
    {
        InitializeComponent();
    }
}
