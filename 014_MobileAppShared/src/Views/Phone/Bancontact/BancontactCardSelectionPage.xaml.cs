/*
 * Defines a page with no logic of its own; its layout comes from XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Views.Phone.Bancontact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BancontactCardSelectionPage : BaseContentPage
    {
        public BancontactCardSelectionPage()
        {
            // Builds the XAML-declared controls, so they exist before any use.
            InitializeComponent();
        }
    }
}
