/*
 * Extends the Forms WebView with bindable navigation flags, web chrome switches, a
 * script-evaluation hook and HTTP header settings. When the base view reports a change to
 * CanGoBack or CanGoForward, it recomputes IsNavigationActive and CanGoForwardExceptTop. Setting
 * IsNavigationActive also pushes the view down by the navigation bar height unless
 * HideNavigationAlways is true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Ui.Controls
{
    public class WebViewer : WebView
    {
        /// <summary>
        /// Holds a delegate that takes script text and returns a task with the string result; it
        /// defaults to null.
        /// </summary>
        public static BindableProperty EvaluateJavascriptProperty = BindableProperty.Create("EvaluateJavascript", typeof(Func<string, Task<string>>), typeof(WebViewer), null, BindingMode.TwoWay, null, null, null, null, null);

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
            set { SetValue(EvaluateJavascriptProperty, value); }
        }

        public Dictionary<string, string> HttpHeaderParameter { get; set; }

        public string HttpHeaderUrl { get; set; }

        public bool HttpHeaderRequestReloaded { get; set; }

        public bool IsNavigationActive
        {
            get { return (bool)GetValue(IsNavigationActiveProperty); }
            set
            {
                this.SetValue(IsNavigationActiveProperty, value);
                // The margin is recomputed only inside this setter. Changing HideNavigationAlways
                // later leaves the current margin as it is until IsNavigationActive is set again.
                this.Margin = value && !HideNavigationAlways ? new Thickness(0, Helper.UiHelper.WebNavigationHeight, 0, 0) : new Thickness(0);
            }
        }

        public static readonly BindableProperty IsNavigationActiveProperty =
             BindableProperty.Create("IsNavigationActive", typeof(bool), typeof(WebViewer), false, BindingMode.TwoWay);

        public bool CanGoForwardExceptTop
        {
            get { return (bool)GetValue(CanGoForwardExceptTopProperty); }
            set { SetValue(CanGoForwardExceptTopProperty, value); }
        }

        public static readonly BindableProperty CanGoForwardExceptTopProperty =
             BindableProperty.Create("CanGoForwardExceptTop", typeof(bool), typeof(WebViewer), false, BindingMode.TwoWay);

        public bool HideNavigationAlways { get; set; }



        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Navigation counts as active whenever back navigation is possible.
            // CanGoForwardExceptTop is true only when both directions are available, so being able
            // to go forward but not back gives false.
            if (propertyName == "CanGoBack" || propertyName == "CanGoForward")
            {
                IsNavigationActive = this.CanGoBack;
                CanGoForwardExceptTop = this.CanGoForward && this.CanGoBack;
            }
        }

        public bool GeoWebChrome
        {
            get { return (bool)GetValue(GeoWebChromeProperty); }
            set { SetValue(GeoWebChromeProperty, value); }
        }

        public static readonly BindableProperty GeoWebChromeProperty =
          BindableProperty.Create("GeoWebChrome", typeof(bool), typeof(WebViewer), false, BindingMode.TwoWay);


        public bool FullScreenEnableWebChrome
        {
            get { return (bool)GetValue(FullScreenEnableWebChromeProperty); }
            set { SetValue(FullScreenEnableWebChromeProperty, value); }
        }

        public static readonly BindableProperty FullScreenEnableWebChromeProperty =
          BindableProperty.Create("FullScreenEnableWebChrome", typeof(bool), typeof(WebViewer), false, BindingMode.TwoWay);


        public bool IsLoadComplete { get; set; }
    }
}
