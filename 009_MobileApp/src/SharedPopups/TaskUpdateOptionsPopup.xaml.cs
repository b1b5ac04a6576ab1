/*
 * Rg.Plugins.Popup page whose layout is compiled from its paired XAML at build time.
 */
using Xamarin.Forms.Xaml;

namespace MobileApp.SharedPopups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskUpdateOptionsPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public TaskUpdateOptionsPopup()
        {
            // Builds the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
