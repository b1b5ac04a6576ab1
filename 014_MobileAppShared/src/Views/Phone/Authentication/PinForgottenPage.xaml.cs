/*
 * Code-behind for a page whose constructor only builds its XAML-defined layout.
 */
namespace MobileApp.Shared.Views.Phone.Authentication;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PinForgottenPage : BaseContentPage
{
    public PinForgottenPage()
    {
        InitializeComponent();
    }
}
