using Xamarin.Forms.Xaml;
namespace MobileApp.TaskViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TaskFormPage : Xamarin.Forms.ContentPage
    {
        public TaskFormPage()
        {
            // Builds the controls declared in the XAML; named elements are unset before this call.
            InitializeComponent();
            // The form itself is built in code (TaskFormPage.BuildForm); the XAML holds the subtask list.
            BuildForm();
        }
    }
}
