/*
 * Builds the page from its XAML layout, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TaskFormPage : ContentPage
{
	public TaskFormPage()
	{
		// XAML-named controls exist only after this call.
		InitializeComponent();
	}
}
