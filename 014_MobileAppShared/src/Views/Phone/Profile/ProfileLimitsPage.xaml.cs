/*
 * Backs a MAUI page whose layout is declared in compiled XAML.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Profile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ProfileLimitsPage : BaseContentPage
{
    public ProfileLimitsPage()
    {
        // Builds the controls declared in the page's XAML.
        InitializeComponent();
    }
}
