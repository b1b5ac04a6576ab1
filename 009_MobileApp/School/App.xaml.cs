using MobileApp.Infoobmen;
using MobileApp.Views;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The school e-diary: a start screen while the local database is made ready and the server
    /// probed; then the tabs (MainPage) for the pupil of the last run, or the login page when no
    /// login is stored yet.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new EmptyPage();
        }

        protected override async void OnStart()
        {
            await new DbClass().CreateDateBaseTable();
            await Connection.IsAvailable();
            if (await AppSetting.Get.dbClassAsync.Table<Entity.Logins>().CountAsync() > 0)
            {
                AppSetting.Get.LoadLastUser();
                MainPage = new MainPage();
            }
            else
            {
                MainPage = new NavigationPage(new LoginPage());
            }
        }
    }
}
