/*
 * A Xamarin.Forms page whose layout is defined in XAML that is compiled at build time.
 */
using MobileApp.TaskViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksListPage : ContentPage
    {
        public TasksListPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            this.InitializeComponent();
        }
    }
}
