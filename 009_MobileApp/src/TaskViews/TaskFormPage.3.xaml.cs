using MobileApp.TaskViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskFormPage : ContentPage
    {
    }
}
