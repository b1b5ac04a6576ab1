/*
 * MAUI page code-behind whose layout comes from XAML compiled at build time; it adds no behavior.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OnboardingItsmeDataPage : BaseContentPage
{
    public OnboardingItsmeDataPage()
    {
        // Builds the page from its XAML, so named elements exist only after this call.
        InitializeComponent();
    }
}
