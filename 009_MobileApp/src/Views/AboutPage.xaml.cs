/*
 * Fills an about screen with the app version, build and database version when built, and removes
 * the first AboutPage from the navigation stack whenever a page disappears.
 */
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the soft_version and base_version labels
            // exist only once the XAML is loaded.
            Init();
        }

        private void Init()
        {
            var vers = AppInfo.VersionString;
            var bulid = AppInfo.BuildString;
            soft_version.Text = "Версия ПО: " + "v." + vers + " (сборка " + bulid + ")";
            base_version.Text = "Версия БД: " + AppSetting.base_version;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            foreach (Page page in Navigation.NavigationStack)
            {
                // Matches by type name, so the first AboutPage found is removed, even if it is not
                // this instance; break stops after one removal.
                if (page.GetType().Name == "AboutPage")
                {
                    Navigation.RemovePage(page);
                    break;
                }
            }
        }
    }
}
