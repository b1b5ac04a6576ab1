using Devices;
using Xamarin.Forms;

namespace MobileApp.Forms
{
    /// <summary>
    /// The garment marketplace: the device its settings and photos go through, the menu page with its detail,
    /// and the switch the pages make to another page once signed in.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            // Registered before GlobalAccess first reads the device.
            DependencyService.Register<IDevice, EssentialsDevice>();
            MainPage = new RootPage();
        }

        /// <summary>
        /// Shows page T as the detail, with the menu's signed-in links.
        /// </summary>
        public void Switch<T>()
        {
            ((RootPage)MainPage).SignIn<T>();
        }
    }
}
