/*
 * Clears every cookie held by the shared WebView cookie manager.
 */
using Android.Webkit;
using MobileApp.Shared.PlatformSpecific.Interfaces;

namespace MobileApp.Android.Services
{
    public class WebViewHelperService : IWebViewHelperService
    {
        public WebViewHelperService() { }

        public void Clear()
        {
            CookieManager.Instance.RemoveAllCookie();
        }
    }
}
