/*
 * A popup page whose layout is declared in XAML and compiled at build time.
 */
namespace MobileApp.SharedPopups {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AddPickerPopUp : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        public AddPickerPopUp() {
            // Builds the XAML-declared elements, so the page has no content until this runs.
            this.InitializeComponent();
        }
    }
}
