namespace MobileApp.Ui.Customs
{
    /// <summary>
    /// A date picker that may hold no date (ICustomDatePickerNullable): its text is the placeholder then.
    /// </summary>
    public class CustomDatePickerNullable : DatePicker, ICustomDatePickerNullable
    {
        public string PlaceHolder { get; set; }

        public DateTime? NullableDate { get; set; }

        public void AssignValue()
        {
            NullableDate = Date;
        }

        public void CleanDate()
        {
            NullableDate = null;
        }
    }

    /// <summary>
    /// The web view of a site shown in a page (ICustomWebView, the Xamarin.Forms generation's WebViewer): the
    /// headers sent with its first request, the platform's chrome for full screen and geolocation, and the
    /// navigations that its platform handler (CustomWebViewHandler) reports besides WebView's own.
    /// </summary>
    public class CustomWebView : WebView, ICustomWebView
    {
        public bool GeoWebChrome { get; set; }

        public bool FullScreenEnableWebChrome { get; set; }

        public Dictionary<string, string> HttpHeaderParameter { get; set; }

        public string HttpHeaderUrl { get; set; }

        public bool HttpHeaderRequestReloaded { get; set; }

        public bool HideNavigationAlways { get; set; }

        public bool IsLoadComplete { get; set; }

        public string LastUrlNavigated { get; set; }

        public event EventHandler<WebNavigatingEventArgs> TriggerNavigating;

        public event EventHandler<WebNavigatedEventArgs> TriggerNavigated;

        public void SendTriggerNavigating(WebNavigatingEventArgs args) => TriggerNavigating?.Invoke(this, args);

        public void SendTriggerNavigated(WebNavigatedEventArgs args) => TriggerNavigated?.Invoke(this, args);

        /// <summary>
        /// Runs a script in the page; null when the page cannot run it (no platform view, a script error).
        /// </summary>
        public async Task<string> EvaluateJavaScriptAsyncPlatformSafe(string script)
        {
            try
            {
                return Handler == null ? null : await EvaluateJavaScriptAsync(script);
            }
            catch (Exception e)
            {
                MobileApp.Logic.Logger.LogError(e);
                return null;
            }
        }
    }
}
