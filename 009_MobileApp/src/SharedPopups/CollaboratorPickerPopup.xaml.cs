/*
 * Popup page from Rg.Plugins.Popup whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollaboratorPickerPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public CollaboratorPickerPopup()
        {
            // Creates the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
