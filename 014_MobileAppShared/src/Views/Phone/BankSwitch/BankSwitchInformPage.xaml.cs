/*
 * Code-behind for a phone page whose build-time-compiled XAML layout is its only content.
 */
namespace MobileApp.Shared.Views.Phone.BankSwitch;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BankSwitchInformPage : BaseContentPage
{
    public BankSwitchInformPage()
    {
        InitializeComponent();
    }
}
