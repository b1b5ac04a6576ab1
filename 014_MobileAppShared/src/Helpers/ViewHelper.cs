/*
 * Temporarily disables a view and re-enables it on the main thread after about two seconds.
 * DisableViewElement accepts any object and does nothing unless that object is a View.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Shared.Helpers
{
    public static class ViewHelper
    {

        public static void DisableViewElement(object view)
        {
            var element = view as View;
            if (element != null)
            {
                element.IsEnabled = false;
                Task.Run(() =>
                {
                    // The delay blocks a pool thread; the re-enable is marshalled to the main
                    // thread because IsEnabled is a UI property.
                    Thread.Sleep(2000);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        element.IsEnabled = true;
                    });
                });
            }
        }

        /// <summary>
        /// Does not disable the view itself; it only sets IsEnabled to true after two seconds.
        /// </summary>
        public static void ReenableViewElement(View view)
        {
            Task.Run(() =>
            {
                Thread.Sleep(2000);
                Device.BeginInvokeOnMainThread(() =>
                {
                    view.IsEnabled = true;
                });
            });
        }
    }
}
