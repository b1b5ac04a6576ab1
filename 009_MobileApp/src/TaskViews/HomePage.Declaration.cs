using MobileApp.DataServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application.MobileApp.DTOs;
using MobileApp.Helpers;

namespace MobileApp.TaskViews
{
	/// <summary>
	/// HomePage.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
    }
}
