/*
 * Code-behind for a Xamarin.Forms page whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingIndicatorView : ContentPage
    {
        public LoadingIndicatorView()
        {
            // Loads the XAML-declared content; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
