/*
 * Describes a web view independent of platform: it holds bindable state (address, HTML source,
 * flags, content height) and delegate properties linking it to the code that displays it.
 * LoadFromContent, LoadContent and Refresh only raise request delegates for that code to act on.
 * The On... methods run the other way, passing load completion, swipes and navigation on to
 * subscribers. With nothing attached, every call does nothing.
 */
using System;
using MobileApp.Common.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class WebViewExtended : View
    {
        /// <summary>
        /// All five bindable properties default to two-way binding, so values set on the view flow
        /// back to bound sources.
        /// </summary>
        public static BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(WebViewExtended), null, BindingMode.TwoWay);
        public static BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebViewExtended), null, BindingMode.TwoWay);
        public static BindableProperty ActiveProperty = BindableProperty.Create(nameof(Active), typeof(bool), typeof(WebViewExtended), false, BindingMode.TwoWay);
        public static BindableProperty ContentHeightProperty = BindableProperty.Create(nameof(ContentHeight), typeof(int), typeof(WebViewExtended), 0, BindingMode.TwoWay);
        public static BindableProperty ExternalSiteProperty = BindableProperty.Create(nameof(ExternalSite), typeof(bool), typeof(WebViewExtended), false, BindingMode.TwoWay);

        /// <summary>
        /// Callback given a requested URL that returns a bool; AlertHtml assigns one that opens the
        /// URL through its helper.
        /// </summary>
        public CheckRequest CheckRequestFeedback { get; set; }

        public WebViewExtended()
        {
            ExternalSite = false;
            
            // A height request of 1 keeps the view nearly collapsed until a caller sets its own
            // height, as AlertHtml does with webViewHeight.
            HeightRequest = 1;
        }

        public Uri Uri
        {
            get => (Uri) GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public WebViewSource Source
        {
            get => (WebViewSource) GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool Active
        {
            get => (bool) GetValue(ActiveProperty);
            set => SetValue(ActiveProperty, value);
        }

        public bool ExternalSite
        {
            get => (bool)GetValue(ExternalSiteProperty);
            set => SetValue(ExternalSiteProperty, value);
        }


        public int ContentHeight
        {
            get => (int) GetValue(ContentHeightProperty);
            set => SetValue(ContentHeightProperty, value);
        }
        /// <summary>
        /// Plain property rather than bindable, so bindings cannot target it; it defaults to true.
        /// </summary>
        public bool ScrollEnabled { get; set; } = true;

        public void LoadFromContent(string contentFullName)
        {
            LoadFromContentRequested?.Invoke(this, contentFullName);
        }

        public void LoadContent(string content)
        {
            LoadContentRequested?.Invoke(this, content);
        }

        public void Refresh()
        {
            RefreshRequested?.Invoke(this, true);
        }

        /// <summary>
        /// These handlers are properties, not events: assigning with = replaces all earlier
        /// handlers, while += still combines them.
        /// </summary>
        public EventHandler LoadFinished { get; set; }

        public EventHandler LeftSwipe { get; set; }

        public EventHandler RightSwipe { get; set; }
        
        public EventHandler<UriEventArgs> Navigating { get; set; }

        /// <summary>
        /// The sender argument is ignored; subscribers always receive this view as the sender.
        /// </summary>
        public void OnLoadFinished(object sender, EventArgs e)
        {
            var handler = LoadFinished;
            handler?.Invoke(this, e);
        }

        public void OnLeftSwipe(object sender, EventArgs e)
        {
            var handler = LeftSwipe;
            handler?.Invoke(this, e);
        }

        public void OnRightSwipe(object sender, EventArgs e)
        {
            var handler = RightSwipe;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Wraps the URI in UriEventArgs before notifying Navigating.
        /// </summary>
        public void OnNavigating(Uri uri)
        {
            var handler = Navigating;
            handler?.Invoke(this, new UriEventArgs(uri));
        }

        public EventHandler<string> LoadFromContentRequested { get; set; }

        public EventHandler<string> LoadContentRequested { get; set; }

        public EventHandler<bool> RefreshRequested { get; set; }

        public ContentPageExtended Page { get; set; }
    }
}
