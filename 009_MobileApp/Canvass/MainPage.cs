using MobileApp.Views;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The tabs shown after sign-in. The pages push campaigns and households onto the first tab's navigation, so
    /// that tab is a NavigationPage holding the campaign list.
    /// </summary>
    public class MainPage : TabbedPage
    {
        public MainPage()
        {
            Children.Add(new NavigationPage(new vwHome()) { Title = "Canvasses" });
            Children.Add(new NavigationPage(new vwAccount()) { Title = "Account" });
        }
    }
}
