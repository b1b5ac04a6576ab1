/*
 * A popup page whose only code loads its XAML layout, compiled at build time.
 */
using MobileApp.SharedPopupsViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleOptionPickerPopup : PopupPage
    {
        public SingleOptionPickerPopup()
        {
            // Builds the elements declared in the markup; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
