/*
 * Dependency service whose CloseApp kills the app's own process at once, the same way
 * CloseApplication does, without running activity shutdown callbacks.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Telephony;
using Android.OS;
using Android.Runtime;
using Xamarin.Forms;
using Android.Util;

[assembly: Dependency(typeof(MobileApp.Droid.MyPLC_Android))]
namespace MobileApp.Droid
{
    public class MyPLC_Android : IMyPLC
    {
        public MyPLC_Android()
        { 
        }

        public void CloseApp()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }
    }
}
