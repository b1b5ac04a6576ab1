using MobileApp.View;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    /// <summary>
    /// The alarm-panel service app: its shared colours, images and styles, and the launch page that
    /// resumes a stored login or asks for one.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new LaunchScreenView();
        }
    }
}
