/*
 * MAUI page code-behind deriving from BaseContentPage; its constructor loads the paired XAML
 * markup.
 */
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.Views.Phone.Onboarding.PersonalData;

public partial class OnboardingLanguagePage : BaseContentPage
{
    public OnboardingLanguagePage()
    {
        InitializeComponent();
    }
}
