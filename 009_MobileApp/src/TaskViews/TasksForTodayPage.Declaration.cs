using Application.Shared.UtilityInterfaces;
using MobileApp.TaskViewModels;
using Prism.Unity;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksForTodayPage : ContentPage
    {
    }
}
