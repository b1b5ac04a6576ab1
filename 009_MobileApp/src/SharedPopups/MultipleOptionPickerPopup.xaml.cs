/*
 * A popup page whose layout comes from compiled XAML, with no behavior of its own.
 */
using MobileApp.SharedPopupsViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class MultipleOptionPickerPopup : PopupPage
    {
        public MultipleOptionPickerPopup()
        {
            // Builds the controls declared in the paired XAML before the page is shown.
            InitializeComponent ();
        }
    }
}
