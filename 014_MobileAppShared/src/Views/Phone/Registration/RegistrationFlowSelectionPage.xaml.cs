/*
 * Code-behind for a build-time-compiled XAML page that only loads its layout.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Registration;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RegistrationFlowSelectionPage : BaseContentPage
{
    public RegistrationFlowSelectionPage()
    {
        // Creates the controls declared in the page's XAML.
        InitializeComponent();
    }
}
