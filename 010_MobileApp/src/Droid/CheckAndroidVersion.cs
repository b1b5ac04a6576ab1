/*
 * Reports to shared code whether the running SDK level is Q (API 29) or higher: true on API 30,
 * false on API 28.
 */
using Android.OS;
using MobileApp.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(CheckAndroidVersion))]
namespace MobileApp.Droid
{
    public class CheckAndroidVersion : ICheckAndroidVersion
    {
        public bool CheckAndroidVersionQ()
        {
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Q)
            {
                return true;
            }
            return false;
        }
    }
}
