/*
 * Code-behind for a phone page whose XAML is compiled at build time.
 */
namespace MobileApp.Shared.Views.Phone.BankSwitch;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BankSwitchAccountHolderPage : BaseContentPage
{
    public BankSwitchAccountHolderPage()
    {
        // Builds the XAML-declared controls; named elements are unset before this.
        InitializeComponent();
    }
}
