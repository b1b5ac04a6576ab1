/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using MobileApp.Styles;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views.ContentViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HighestLowestDescView : ContentView {
        public HighestLowestDescView() {
            // Builds the children declared in XAML, which don't exist before this call.
            InitializeComponent();
        }
    }
}
