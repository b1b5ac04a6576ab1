/*
 * Code-behind for a phone page whose layout is declared in XAML, compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Investments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvestmentAccountHoldingsPage : BaseContentPage
    {
        public InvestmentAccountHoldingsPage()
        {
            // Builds the XAML-declared controls, so it must run before anything touches them.
            InitializeComponent();
        }
    }
}
