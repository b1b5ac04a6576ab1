/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using MobileApp.UserViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileApp.UserViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordPage : ContentPage
	{
		public ForgotPasswordPage()
		{
			// Builds the controls defined in XAML; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
