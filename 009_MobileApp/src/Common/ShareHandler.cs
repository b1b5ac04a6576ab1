/*
 * Opens the system share sheet with a title, text and link through Xamarin.Essentials, on the main
 * thread.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using Xamarin.Forms;

namespace MobileApp.Common
{
    public static class ShareHandler
    {
        public static void ShareThis(string title, string text, string url)
        {
            // The method returns before sharing finishes, so callers cannot await its completion.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                await  Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                {
                    Text = text,
                    Title = title,
                    Uri = url
                });
            });
        }
    }
}
