using MobileApp.Services;
using MobileApp.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The canvassing app: the link-button style its pages take from the resources, the screen and device values
    /// the pages size and sign in with, and the splash page that leads to sign-in and then to the tabs.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            DependencyService.Register<IDeviceService, DeviceService>();

            var display = DeviceDisplay.MainDisplayInfo;
            deviceParam.ScreenWidth = display.Width;
            deviceParam.ScreenHeight = display.Height;
            deviceParam.ScreenDensity = display.Density;
            deviceParam.ScreenOrientation = display.Orientation.ToString();
            deviceParam.AppVer = AppInfo.VersionString;
            deviceParam.IdDevice = DependencyService.Get<IDeviceService>().GetId();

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
