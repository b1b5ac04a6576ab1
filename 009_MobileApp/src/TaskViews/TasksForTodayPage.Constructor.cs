/*
 * Constructs a XAML-compiled Xamarin.Forms content page, doing nothing beyond loading its markup.
 */
using Application.MobileApp.DTOs;
using MobileApp.TaskViews.Today;
using MobileApp.ViewModels.TaskViews;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TasksForTodayPage : ContentPage
    {
        public TasksForTodayPage()
        {
            // Named XAML elements stay null until this generated call runs.
            InitializeComponent();
        }
    }
}
