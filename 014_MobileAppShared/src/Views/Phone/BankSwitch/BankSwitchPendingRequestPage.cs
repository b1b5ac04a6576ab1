/*
 * A phone page whose layout comes from XAML that is compiled at build time.
 */
namespace MobileApp.Shared.Views.Phone.BankSwitch;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BankSwitchPendingRequestPage : BaseContentPage
{
    public BankSwitchPendingRequestPage()
    {
        // Builds the controls declared in the page's XAML.
        InitializeComponent();
    }
}
