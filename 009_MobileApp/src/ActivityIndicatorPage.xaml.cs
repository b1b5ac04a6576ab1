/*
 * Code-behind for a XAML-defined view that only loads its compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityIndicatorPage : ContentView
    {
        public ActivityIndicatorPage()
        {
            // Without this call, the view's XAML-declared content is never built.
            InitializeComponent();
        }
    }
}
