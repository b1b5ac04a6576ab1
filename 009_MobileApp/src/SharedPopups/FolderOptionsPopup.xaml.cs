/*
 * A popup page whose content comes entirely from its compiled XAML markup.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FolderOptionsPopup : PopupPage
    {
        public FolderOptionsPopup()
        {
            // Builds the XAML-declared layout; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
