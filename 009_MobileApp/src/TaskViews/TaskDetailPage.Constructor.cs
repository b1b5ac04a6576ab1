/*
 * Constructs the task detail page, loading its XAML layout, which is compiled at build time.
 */
using System.Diagnostics.CodeAnalysis;
using MobileApp.TaskViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskDetailPage : ContentPage
    {
        public TaskDetailPage()
        {
            // Must run first: named XAML elements stay null until this call.
            InitializeComponent();
        }
    }
}
