using MobileApp.Views;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The canvassing app: the link-button style its pages take from the resources, and the splash page that leads
    /// to sign-in and then to the tabs. The platform head registers the device service and fills deviceParam first.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            Resources = new ResourceDictionary
            {
                {
                    "btnLink", new Style(typeof(Button))
                    {
                        Setters =
                        {
                            new Setter { Property = Button.BackgroundColorProperty, Value = Color.Transparent },
                            new Setter { Property = Button.TextColorProperty, Value = COLORS.Blue },
                            new Setter { Property = Button.BorderWidthProperty, Value = 0.0 }
                        }
                    }
                }
            };

            MainPage = new NavigationPage(new vwSplashScreen());
        }
    }
}
