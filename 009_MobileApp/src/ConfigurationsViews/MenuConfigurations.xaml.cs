/*
 * Code-behind for a XAML view whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace MobileApp.ConfigurationsViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuConfigurations
    {
        public MenuConfigurations()
        {
            // Builds the XAML-defined controls; elements named in the markup are null until this
            // runs.
            InitializeComponent();
        }
    }
}
