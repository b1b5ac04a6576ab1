/*
 * Code-behind for a StackLayout whose contents are defined in compiled XAML.
 */
namespace MobileApp.View
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LogoutControlView : Xamarin.Forms.StackLayout
    {
        public LogoutControlView()
        {
            // Builds the children declared in XAML; without this call the layout stays empty.
            InitializeComponent();
        }
    }
}
