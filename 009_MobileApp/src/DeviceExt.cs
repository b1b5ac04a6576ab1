/*
 * Picks one of three values by comparing Device.RuntimePlatform to "iOS" and "Android", with any
 * other platform getting the third.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public static class DeviceExt
    {
        public static T OnPlatform<T>(T iOS, T Android, T WinPhone)
        {
            if (Device.RuntimePlatform == "iOS")
                return iOS;
            if (Device.RuntimePlatform == "Android")
                return Android;
            return WinPhone;
        }
    }
}
