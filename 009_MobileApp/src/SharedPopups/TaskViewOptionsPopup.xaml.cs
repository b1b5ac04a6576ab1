/*
 * Defines a popup page whose content comes from its XAML markup, compiled ahead of time.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskViewOptionsPopup : PopupPage
    {
        public TaskViewOptionsPopup()
        {
            // Loads the XAML-declared content; without this call the page has none of it.
            InitializeComponent();
        }
    }
}
