using System.Runtime.CompilerServices;
using Application.MobileApp.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.SfCalendar.XForms;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TaskDetailPage : ContentPage
	{
	}
}
