/*
 * Code-behind for a MAUI page whose XAML layout is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Registration;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RegistrationFlowSelectionProPage : BaseContentPage
{
    public RegistrationFlowSelectionProPage()
    {
        // Builds the XAML-defined controls, so it must run before any of them are accessed.
        InitializeComponent();
    }
}
