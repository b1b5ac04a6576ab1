/*
 * Dependency service that ends the app by killing its own process at once, so activity shutdown
 * callbacks such as OnDestroy do not run first.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using Xamarin.Forms;


[assembly: Dependency(typeof(MobileApp.Droid.CloseApplication))]
namespace MobileApp.Droid
{ 
    public class CloseApplication : ICloseApplication
    {
        public void closeApplication()
        {
            int pid = Process.MyPid();
            Process.KillProcess(pid);
        }
    }
}
