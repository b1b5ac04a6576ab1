using Xamarin.Forms;

namespace MobileApp.Forms
{
    /// <summary>
    /// The garment marketplace: the menu page with its detail, and the switch the pages make to another page once
    /// signed in. The platform head registers the device (IDevice) its settings and photos go through first.
    /// </summary>
    public class App : Application
    {
        public App()
        {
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
