/*
 * Defines a content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FixtureDisplayView : ContentView
    {
        public FixtureDisplayView()
        {
            // Builds the child elements declared in XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
