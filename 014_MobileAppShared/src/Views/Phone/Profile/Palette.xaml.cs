/*
 * Defines a MAUI page that compiles its XAML at build time and adds no logic of its own.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileBlockInstallationPage : BaseContentPage
    {
        public ProfileBlockInstallationPage()
        {
            // Builds the controls declared in the paired XAML, so named elements exist only after
            // this call.
            InitializeComponent();
        }
    }
}
