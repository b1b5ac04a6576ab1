/*
 * Code-behind for a MAUI page whose layout comes from XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.ViewModels.Onboarding.PersonalData;

namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OnboardingTaxabilityPage : BaseContentPage
{
    public OnboardingTaxabilityPage()
    {
        // Builds the controls declared in the page's XAML.
        InitializeComponent();
    }
}
