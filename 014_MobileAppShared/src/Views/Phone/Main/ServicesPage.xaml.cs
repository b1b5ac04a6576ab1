/*
 * Page code-behind whose XAML markup is compiled at build time and loaded when constructed.
 */
using Microsoft.Maui.Controls.Xaml;
using MobileApp.Shared.Views.Phone.Main;

namespace MobileApp.Shared.Views.Phone.Main;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ServicesPage : BaseContentPage
{
    public ServicesPage()
    {
        // Builds the controls declared in the paired XAML markup; without it the page stays empty.
        InitializeComponent();
    }
}
