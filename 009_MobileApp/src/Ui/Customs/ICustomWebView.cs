using System.Collections.Generic;

namespace MobileApp.Ui.Customs
{
    /// <summary>
    /// Cross platform web view interface
    /// </summary>
    public interface ICustomWebView
    {
        /// <summary>
        /// Turns on geolocation support in the web chrome client.
        /// </summary>
        bool GeoWebChrome { get; set; }
        /// <summary>
        /// Turns on full screen video support in the web chrome client.
        /// </summary>
        bool FullScreenEnableWebChrome { get; set; }
        /// <summary>
        /// HTTP header parameter
        /// </summary>
        Dictionary<string, string> HttpHeaderParameter { get; set; }
        /// <summary>
        /// HTTP url for header parameter
        /// </summary>
        string HttpHeaderUrl { get; set; }
        /// <summary>
        /// To reload the webview when the parameters change or the page is navigate to again
        /// </summary>
        bool HttpHeaderRequestReloaded { get; set; }
    }
}
