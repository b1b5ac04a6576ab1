using WelvaVan.DataObjects.Enums;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    /// <summary>
    /// Web view showing the login page of an external provider; the platform renderer (010 Droid
    /// ExternalProviderLoginWebViewRenderer) adapts the browser to ExternalLoginProvider.
    /// </summary>
    public class ExternalProviderLoginWebView : WebView
    {
        public ExternalLoginProvider ExternalLoginProvider { get; set; }
    }
}
