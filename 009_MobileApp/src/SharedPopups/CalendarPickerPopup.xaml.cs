/*
 * Defines a popup page whose layout comes entirely from its compiled XAML, with no logic of its
 * own.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPickerPopup : PopupPage
    {
        public CalendarPickerPopup()
        {
            // Loads the controls declared in the XAML; without this call the popup shows none of
            // them.
            InitializeComponent();
        }
    }
}
