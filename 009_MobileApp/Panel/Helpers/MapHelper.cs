using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public static class MapHelper
    {
        /// <summary>
        /// Opens the phone's map app with driving directions to the building; X is the latitude and Y
        /// the longitude.
        /// </summary>
        public static Task NavigateToBuilding(string name, Point location)
        {
            return Map.OpenAsync(location.X, location.Y, new MapLaunchOptions { Name = name, NavigationMode = NavigationMode.Driving });
        }
    }
}
