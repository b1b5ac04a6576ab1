/*
 * Shows a no-internet alert when the exception is a NoConnectivityException and the sender is a
 * Page. Every other exception or sender is ignored, so callers must handle those themselves.
 */
using CYVETO.Api.ApiClient;
using System;
using Xamarin.Forms;

namespace MobileApp.Shared.Helpers
{
    public static class ExceptionHelper
    {
        public static void HandleCommonExceptions(object sender, Exception ex)
        {
            if (ex is NoConnectivityException)
            {
                if (sender is Page)
                {
                    (sender as Page).DisplayAlert("Ooops", "You are not connected to the internet, please try again when you have a connection", "OK");
                }
            }
        }
    }
}
