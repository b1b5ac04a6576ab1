using Android.Content;
using MobileApp.Ui.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WelvaVanEnums = WelvaVan.DataObjects.Enums;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// Android renderer for the <see cref="ExternalProviderLoginWebView"/>
    /// </summary>
    public class ExternalProviderLoginWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalProviderLoginWebViewRenderer"/> class
        /// </summary>
        /// <param name="context"></param>
        public ExternalProviderLoginWebViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Reacts to changes of the xamarin element
        /// </summary>
        /// <param name="e"> The event args containing information about the changed elements. </param>
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            // The base call must come first so that Control exists before its settings are
            // changed.
            base.OnElementChanged(e);

            // A WebView that is not an ExternalProviderLoginWebView makes this cast throw; a null
            // new element falls through the null-conditional check.
            var element = (ExternalProviderLoginWebView)e.NewElement;
            if (element?.ExternalLoginProvider == WelvaVanEnums.ExternalLoginProvider.Facebook)
            {
                // The user agent is only replaced for Facebook logins, and every other provider
                // keeps the WebView default.
                Control.Settings.UserAgentString =
                    "Mozilla/5.0 (X11; U; Linux i686; fr-CH; rv:1.9.0.4) Gecko/20100101 Firefox/4.0";
            }
        }
    }
}
