/*
 * Code-behind for a popup page whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;

using MobileApp.SharedPopupsViewModels;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeHelpInfoPopup : PopupPage
    {
        public HomeHelpInfoPopup()
        {
            // Builds the controls declared in the XAML; they don't exist before this call.
            InitializeComponent();
        }
    }
}
