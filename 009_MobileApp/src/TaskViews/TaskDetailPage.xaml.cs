using Prism.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskDetailPage : ContentPage
    {
        /// <summary>
        /// Navigation and view-model binding are expected to come from Prism registration.
        /// </summary>
        public TaskDetailPage ()
        {
            // Loads the compiled XAML layout; named elements are null before this call.
            InitializeComponent ();
        }
    }
}
