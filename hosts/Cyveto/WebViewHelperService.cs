using MobileApp.Shared.PlatformSpecific.Interfaces;

namespace Cyveto
{
    /// <summary>
    /// The platform's web view housekeeping: the console device's web views keep no cookies or cache, so there is
    /// nothing to drop; it says that the web session was cleared.
    /// </summary>
    public class WebViewHelperService : IWebViewHelperService
    {
        public void Clear() => FormsDevice.Screen.Print("[web] cookies and cache cleared");
    }
}
