/*
 * Code-behind for a MAUI page whose XAML is compiled at build time; it only loads that markup.
 */
namespace MobileApp.Shared.Views.Phone.BankSwitch
{
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class BankSwitchCloseAccountPage : BaseContentPage
    {
        public BankSwitchCloseAccountPage()
        {
            // Creates the XAML-declared controls; named elements stay null until this call runs.
            this.InitializeComponent();
        }    
    }
}
