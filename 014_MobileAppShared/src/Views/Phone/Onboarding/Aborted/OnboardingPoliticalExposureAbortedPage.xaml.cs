/*
 * Page whose constructor loads its XAML layout and which names OnboardingAbortedViewModel as its
 * view model.
 */
using MobileApp.Shared.ViewModels.Onboarding.Aborted;

namespace MobileApp.Shared.Views.Phone.Onboarding.Aborted;

public partial class OnboardingPoliticalExposureAbortedPage : BaseContentPage
{
    /// <summary>
    /// Names the general aborted view model, not one specific to political exposure.
    /// </summary>
    public override string? ViewModelName => nameof(OnboardingAbortedViewModel);
    public OnboardingPoliticalExposureAbortedPage()
    {
        InitializeComponent();
    }
}
