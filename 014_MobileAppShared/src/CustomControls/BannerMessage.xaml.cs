/*
 * Renders banner HTML in a WebView with bindable background and text colours, and opens tapped
 * http links outside the view. Each text or colour change callback copies the new value into a
 * per-instance field and rebuilds the whole page through SetBannerMessageState. The visibility
 * callback only shows or hides the WebView. The Navigating handler is attached in the constructor.
 * BannerMessageWireUp reattaches it only while the control is visible, and removes it first so
 * repeated calls leave a single subscription. BannerMessageWireDown detaches it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BannerMessage : ContentView
    {
        /// <summary>
        /// These are per instance, so each BannerMessage renders its own colours and text.
        /// </summary>
        private string bannerMessageBackgroundColour;
        private string bannerMessageTextColour;
        /// <summary>
        /// Holds the text after relative links have been rewritten to absolute ones.
        /// </summary>
        private string bannerText;

        /// <summary>
        /// The change callback runs only when a value differs from the current one, which starts as
        /// the empty string.
        /// </summary>
        public static readonly BindableProperty BannerMessageBackgroundColourProperty =
            BindableProperty.Create("BannerMessageBackgroundColour", typeof(string), typeof(BannerMessage), "", BindingMode.TwoWay,
            propertyChanged: BannerMessageBackgroundColourPropertyChanged);

        public static readonly BindableProperty BannerMessageTextColourProperty =
            BindableProperty.Create("BannerMessageTextColour", typeof(string), typeof(BannerMessage), "", BindingMode.TwoWay,
            propertyChanged: BannerMessageTextColourPropertyChanged);

        public static readonly BindableProperty BannerTextProperty =
            BindableProperty.Create("BannerText", typeof(string), typeof(BannerMessage), "", BindingMode.TwoWay,
            propertyChanged: BannerTextPropertyChanged);

        /// <summary>
        /// The default is false, but the WebView's own visibility changes only once this property
        /// is set to a different value.
        /// </summary>
        public static readonly BindableProperty BannerIsVisibleProperty =
            BindableProperty.Create("BannerIsVisible", typeof(bool), typeof(BannerMessage), false, BindingMode.TwoWay,
            propertyChanged: BannerIsVisiblePropertyChanged);

        public BannerMessage()
        {
            InitializeComponent();

            // Subscribing here means links are intercepted even before any wire-up call.
            webView.Navigating += WebView_Navigating;
        }

        public void BannerMessageWireUp()
        {
            if (IsVisible)
            {
                webView.Navigating -= WebView_Navigating; // Do this to stop any multiple wire-ups during the tab visibility lifecycle
                webView.Navigating += WebView_Navigating;
            }
        }

        public void BannerMessageWireDown()
        {
            webView.Navigating -= WebView_Navigating;
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Only URLs starting with "http", which includes https, go to the system browser;
            // other URLs load normally inside the WebView.
            if (e.Url.StartsWith("http"))
            {
                try
                {
                    // A malformed URL makes the Uri constructor throw; the exception is swallowed
                    // and navigation is still cancelled below.
                    var uri = new Uri(e.Url);
                    Device.OpenUri(uri);
                }
                catch (Exception)
                {
                }
                // Cancelling keeps the WebView on the banner page instead of loading the link
                // inside it.
                e.Cancel = true;
            }
        }

        public string BannerMessageBackgroundColour { get; set; }
        public string BannerMessageTextColour { get; set; }
        public string BannerText { get; set; }
        public bool BannerIsVisible { get; set; }

        protected static void BannerMessageBackgroundColourPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A null colour keeps the previous value and skips re-rendering.
            if (newValue != null)
            {
                var bannerMessage = (BannerMessage)bindable;
                bannerMessage.bannerMessageBackgroundColour = newValue.ToString();

                bannerMessage.SetBannerMessageState(bannerMessage.webView);
            }
        }

        protected static void BannerMessageTextColourPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != null)
            {
                var bannerMessage = (BannerMessage)bindable;
                bannerMessage.bannerMessageTextColour = newValue.ToString();

                bannerMessage.SetBannerMessageState(bannerMessage.webView);
            }
        }

        protected static void BannerTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Unlike the colour callbacks, null is not ignored here; it becomes empty text and
            // still re-renders.
            var val = "";
            if (newValue != null)
                val = newValue.ToString();
            
            var bannerMessage = (BannerMessage)bindable;
            bannerMessage.bannerText = val;

            // For example, <a href="offers"> becomes <a href="{Website}/offers">. Every href=" is
            // prefixed, but text containing "http" anywhere is left unchanged, even if some of its
            // links are relative.
            if (bannerMessage.bannerText.Contains("href") && !bannerMessage.bannerText.Contains("http"))
            {
                bannerMessage.bannerText = bannerMessage.bannerText.Replace("href=\"", "href=\"" + Settings.Common.Website + "/");
            }
            
            bannerMessage.SetBannerMessageState(bannerMessage.webView);
        }

        protected static void BannerIsVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var boolValue = false;

            // Any non-bool value hides the banner.
            if (newValue is bool)
                boolValue = (bool)newValue;

            var bannerMessage = (BannerMessage)bindable;
            bannerMessage.webView.IsVisible = boolValue;
        }

        /// <summary>
        /// Builds the page from all three fields on every call. Fields not yet set are null and
        /// concatenate as empty. The colours go into the CSS unescaped, so they must be valid CSS
        /// colour values, and the text is inserted as raw HTML.
        /// </summary>
        private void SetBannerMessageState(WebView webView)
        {
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();
            // Absolute positioning with a translate offset roughly centres the body both
            // horizontally and vertically within the view.
            string html = "<!DOCTYPE html>" +
            "<html>" +
            "<head>" +
            "<style>" +
            "body {" +
            "font-family: arial, helvetica; " +
            "text-align: center; " +
            "font-size: 14px; " +
            "position: absolute;" +
            "top: 45%;" +
            "left: 50%;" +
            "margin-right: -50%;" +
            "transform: translate(-52%, -55%); " +
            "background-color: " + bannerMessageBackgroundColour + "; " +
            "color:" + bannerMessageTextColour +
            "}" +
            "</style>" +
            "</head>" +
            "<body>" +
            bannerText +
            "</body>" +
            "</html>";

            htmlSource.Html = html;
            webView.Source = htmlSource;
        }
    }
}
