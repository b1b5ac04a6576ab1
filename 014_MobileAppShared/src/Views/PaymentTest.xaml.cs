/*
 * Page that points its web view at a payment test address read from an environment variable and
 * attaches navigation handlers.
 */
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentTest
    {
        public PaymentTest()
        {
            // Must run first, because it creates the XAML-named webview used below.
            InitializeComponent();
            // An unset variable yields null, so the fixed fallback is used.
            webview.Source = System.Environment.GetEnvironmentVariable("CYVETO_PAYMENT_TEST_URI") ?? "http://203.0.113.10";
            webview.Navigating += Webview_Navigating;
            webview.Navigated += Webview_Navigated;
        }

        private void Webview_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
        }

        private void Webview_Navigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
        }
    }
}
