/*
 * A WebView carrying a one-way bindable string Uri. Setting it only stores the value; no load is
 * triggered in this class.
 */
using Xamarin.Forms;

namespace MobileApp.Ui.Controls {
    public class PDFWebView : WebView {

        /// <summary>
        /// Registered under the literal name "Uri", which must match the property below for
        /// bindings to resolve.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create("Uri", typeof(string), typeof(PDFWebView), null, BindingMode.OneWay);

        public string Uri {
            get { return (string)GetValue(UriProperty); }
            set {
                SetValue(UriProperty, value);
            }
        }
    }
}
