/*
 * Popup page whose constructor only loads its XAML-defined layout, compiled at build time.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TaskFiltersPopup : PopupPage
    {
        public TaskFiltersPopup()
        {
            // Builds the controls from XAML, so named elements are null until it runs.
            InitializeComponent();
        }
    }
}
