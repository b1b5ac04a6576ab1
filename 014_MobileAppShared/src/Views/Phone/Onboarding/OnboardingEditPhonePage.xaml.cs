/*
 * Code-behind for an obsolete onboarding page; its constructor only builds the layout declared in
 * XAML.
 */
using MobileApp.Shared.ViewModels.Onboarding;

namespace MobileApp.Shared.Views.Phone.Onboarding;

[Obsolete("Editing phone number is no longer allowed")]
public partial class OnboardingEditPhonePage : BaseContentPage
{
    public OnboardingEditPhonePage()
    {
        InitializeComponent();
    }
}
