/*
 * Converts screen percentages to sizes, fetches the user ID, and converts times to one fixed zone.
 * Screen sizes come from deviceParam and are divided by its density before the percentage is
 * taken.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

// METHOD.POST parameters
using HttpParam = System.Collections.Generic.IDictionary<string, string>;

public class Helpers
{
    public static double WidthPercent(double percentage, double maxSize = 0)
    {
        return GetPercentage(deviceParam.ScreenWidth, percentage, maxSize);
    }
    public static double HeightPercent(double percentage, double maxSize = 0)
    {
        return GetPercentage(deviceParam.ScreenHeight, percentage, maxSize);
    }

    public static double GetPercentage(double size, double percentage, double maxSize)
    {
        // For example, size 1080, density 3 and 50 percent gives 1080 / 3 × 0.5 = 180; with
        // maxSize 150 the result is 150. A maxSize of 0 or less means no cap.
        double value = size / deviceParam.ScreenDensity * (percentage / 100);
        double calcValue = value;
        if (maxSize > 0)
        {
            calcValue = (value < maxSize) ? value : maxSize;
        }
        return calcValue;
    }

    public static async Task<string> GetUserData()
    {
        // Returns the response body as the ID, whatever the status code; the request shows and
        // hides the wait overlay.
        return await (await HttpRequest.POST("/api/Doorknock/GetUserID")).Content.ReadAsStringAsync();
    }

    public static DateTime ConvertToLocalTime(DateTime data)
    {
        TimeZoneInfo loc = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        // Converts into the named zone regardless of the device's own zone.
        return TimeZoneInfo.ConvertTime(data, loc);
    }
}
