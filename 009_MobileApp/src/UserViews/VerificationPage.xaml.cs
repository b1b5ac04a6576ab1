/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
namespace MobileApp.UserViews
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class
    VerificationPage : ContentPage
    {
        public VerificationPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            this.InitializeComponent();
        }
    }
}
