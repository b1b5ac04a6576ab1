/*
 * Numeric helpers: a median computed on a sorted copy of the input, and latitude and longitude
 * checks that replace out-of-range values with 0.
 */
using MobileApp.Common;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Common;

public static class CommonHelper
{
    /// <summary>
    /// Calculates the median of a list of numbers
    /// (using median instead of average reduces the impact of outliers)
    /// </summary>
    public static double GetMedian(double[] sourceNumbers)
    {
        // Null or empty input yields 0 rather than an exception.
        if (sourceNumbers == null || sourceNumbers.Length == 0)
        {
            return 0;
        }

        // Sorting a clone leaves the caller's array order untouched.
        double[] sortedNumbers = (double[])sourceNumbers.Clone();
        Array.Sort(sortedNumbers);

        int size = sortedNumbers.Length;
        int mid = size / 2;

        // Odd sizes take the middle item and even sizes average the two middle items. Example:
        // 5,1,3,2 sorts to 1,2,3,5, size 4, mid 2, giving (3 + 2) / 2 = 2.5.
        return (size % 2 != 0) ? sortedNumbers[mid] :
            (sortedNumbers[mid] + sortedNumbers[mid - 1]) / 2;
    }

    public static float ValidLatitude(float latitude)
    {
        // Bounds are inclusive, so -90 and 90 pass while 90.5 returns 0; the longitude checks
        // below work the same with -180 and 180.
        if (latitude < -90 || latitude > 90)
        {
            return 0;
        }

        return latitude;
    }

    public static double ValidLatitude(double latitude)
    {
        if (latitude < -90 || latitude > 90)
        {
            return 0;
        }

        return latitude;
    }

    public static float ValidLongitude(float longitude)
    {
        if (longitude < -180 || longitude > 180)
        {
            return 0;
        }

        return longitude;
    }

    public static double ValidLongitude(double longitude)
    {
        if (longitude < -180 || longitude > 180)
        {
            return 0;
        }

        return longitude;
    }

    

}
