/*
 * Checks whether the device is close enough to a target coordinate and returns a status code: 0
 * within range, 1 too far, 2 location unavailable, 3 permission refused, 4 any other error. The
 * wait popup is shown while the position is read. On every path after the push it is removed
 * again, including failures.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Shared;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

public static class CheckDistance
{
    /// <summary>
    /// Set by each location read, which may store null; it keeps its value after the call returns.
    /// </summary>
    public static Location location { get; private set; }

    public static async Task<int> GetDistanceAsync(decimal lat, decimal lon)
    {
        try
        {
            // Request Permission
            bool permGranted = await Utils.CheckPermissions(Plugin.Permissions.Abstractions.Permission.Location);

            // Permission not corectly.
            if (!permGranted)
            {
                return 3;
            }

            await Application.Current.MainPage.Navigation.PushPopupAsync(new TemplatePopUpActivity()); // Wait cursor

            var request = new GeolocationRequest(GeolocationAccuracy.Medium);
            try
            {
                location = await Geolocation.GetLocationAsync(request);
            }
            catch (Exception ex)
            {
                _ = ex;
                await Application.Current.MainPage.Navigation.PopAllPopupAsync(); 
                return 2;
            }

            // The decimals are converted to double because Location takes doubles.
            var posLat = double.Parse(lat.ToString());
            var posLon = double.Parse(lon.ToString());
            // Remove Wait cursor
            await Application.Current.MainPage.Navigation.PopAllPopupAsync(); 

            if (location != null)
            {
                var point1 = new Location(location.Latitude, location.Longitude);
                var point2 = new Location(posLat, posLon);

                double distance = Location.CalculateDistance(point1, point2, DistanceUnits.Kilometers);

                // Threshold in kilometres: for example, a distance of 0.49 returns 0, and 0.5 or
                // more returns 1.
                double DistValue = 0.5;
                if (distance >= DistValue)
                {
                    return 1; // to far away
                }
            }
            else
            {
                return 2;
            }
            return 0; // OK
        }
        catch (Exception ex)
        {
            _ = ex;
            await Application.Current.MainPage.Navigation.PopAllPopupAsync();
            return 4;
        }
    }
}
