/*
 * Popup page from the Rg.Plugins.Popup library, with its layout compiled from the paired XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    /// <summary>
    /// Popup for project details
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectDetailsPopup : PopupPage
    {
        public ProjectDetailsPopup()
        {
            // Loads the controls declared in the XAML; without this call the page has no content.
            InitializeComponent();
        }
    }
}
