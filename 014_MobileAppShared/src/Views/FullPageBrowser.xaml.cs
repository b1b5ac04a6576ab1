/*
 * Shows a full-screen web view with a web page or an HTML string, chosen by a view type or by a
 * URL passed to a constructor. The parameterless constructor picks the platform's web view, hooks
 * its navigation events and shows the busy panel. The other constructors then set the source, and
 * SetViewType also picks the title and whether the view is revealed at once or only after
 * WebView_Navigated. After each navigation, injected script hides site chrome, and links to
 * contact-us or direct-debit close the page and start the matching in-app flow.
 */
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.CustomControls;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FullPageBrowser : ContentPage
    {
        private FullPageBrowserViewType viewType;
        /// <summary>
        /// Header and chat lookups are wrapped in try, so pages without them still reach later
        /// statements. The footer and cookie-notice lookups are not wrapped, so a page with no
        /// footer stops the script before the cookie notice is hidden.
        /// </summary>
        private static string removeElementJavascript = "try{document.getElementsByClassName('site-header')[0].style.display = 'none';}catch{};document.getElementsByClassName('site-footer')[0].style.display = 'none';try{document.getElementById('ChatOnline').style.display = 'none'}catch{};document.getElementById('cookie-policy-notice').style.display = 'none';";
        /// <summary>
        /// Set only by the MakePayment view type, and read in OnDisappearing to send a background
        /// sign-out when the page is left.
        /// </summary>
        bool myAccountSignOutRequired = false;
        string pageTitle = "";
        /// <summary>
        /// Used only by the HTMLContent view type, so it must be assigned before SetViewType runs,
        /// as the three-argument constructor does.
        /// </summary>
        string htmlContent = "";
        /// <summary>
        /// The platform-matching web view from XAML; every later call goes through this field
        /// rather than the XAML names.
        /// </summary>
        private WebView _webView;

        public FullPageBrowser()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == Device.Android)
                _webView = webView;
            else
                _webView = webViewIOS;

            _webView.Navigating += WebView_Navigating;
            _webView.Navigated += WebView_Navigated;

            // The busy panel stays up until WebView_Navigated, or a view type that shows content
            // straight away, hides it.
            activityIndPanel.IsVisible = true;
            activityInd.IsRunning = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (myAccountSignOutRequired)
            {
                // Runs off the UI thread because SignOutFromMyAccount waits on a blocking web
                // request.
                AsyncHelper.RunInBackground(() => SignOutFromMyAccount());
            }
            // Only the constructor subscribes, so if this instance is shown again its navigation
            // events are no longer handled.
            _webView.Navigated -= WebView_Navigated;
            _webView.Navigating -= WebView_Navigating;
        }

        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            _webView.IsEnabled = true;
            // Awaited so the busy panel is hidden and the view revealed only after the script has
            // run on the loaded page.
            await _webView.EvaluateJavaScriptAsync(removeElementJavascript);

            activityIndPanel.IsVisible = false;
            activityInd.IsRunning = false;
            _webView.IsEnabled = true;
            _webView.IsVisible = true;
        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Case-insensitive substring test on the whole URL, so a path ending in /Contact-Us
            // matches. Navigation is not cancelled: this page is popped, then the launch request
            // fires after 0.5 seconds.
            if (e.Url.ToLower().Contains("contact-us"))
            {
                await Navigation.PopAsync();
                Device.StartTimer(TimeSpan.FromSeconds(0.5), CommonHelper.SendContactUsLaunchRequest);
            }

            // Checked separately from contact-us, so a URL containing both words pops twice.
            if (e.Url.ToLower().Contains("direct-debit"))
            {
                await Navigation.PopAsync();
                Device.StartTimer(TimeSpan.FromSeconds(0.5), CommonHelper.SendDirectDebitLaunchRequest);
            }

            // Not awaited, and queued while the navigation is still starting, so it may run
            // against the outgoing page; WebView_Navigated runs the script again on the loaded
            // page.
            AsyncHelper.RunAtUI(() =>
            {
                _webView.EvaluateJavaScriptAsync(removeElementJavascript);
            });
        }

        /// <summary>
        /// Only title and source are set, so the view stays hidden behind the busy panel until the
        /// first Navigated event.
        /// </summary>
        public FullPageBrowser(String url, string pageTitle) : this()
        {
            this.Title = pageTitle;
            _webView.Source = url;
        }

        public FullPageBrowser(FullPageBrowserViewType viewType) : this()
        {
            SetViewType(viewType);
        }

        public FullPageBrowser(FullPageBrowserViewType viewType, string htmlContent, string pageTitle) : this()
        {
            this.pageTitle = pageTitle;
            this.htmlContent = htmlContent;
            SetViewType(viewType);
        }

        /// <summary>
        /// Setting this re-runs SetViewType, so the title, source and visibility are all
        /// reconfigured, not just the stored value.
        /// </summary>
        public FullPageBrowserViewType ViewType
        {
            get { return viewType; }
            set 
            {
                SetViewType(value);
            }
        }

        private void SetViewType(FullPageBrowserViewType viewType)
        {
            this.viewType = viewType;
            // Hidden until Navigated fires, unless a case below reveals it at once.
            _webView.IsVisible = false;

            switch (viewType)
            {
                case FullPageBrowserViewType.PrivacyPolicy:
                    this.Title = "Privacy policy";
                    // On iOS the view is revealed before loading starts instead of waiting for
                    // Navigated.
                    if (Device.RuntimePlatform == Device.iOS)
                        NavigatedToExtendedView();

                    _webView.Source = Settings.Common.BroucherWebsite + "/privacy-cookie-policy#mainContent";
                    break;

                case FullPageBrowserViewType.TermsAndConditions:
                    this.Title = "Terms and conditions";
                    if (Device.RuntimePlatform == Device.iOS)
                        NavigatedToExtendedView();

                    _webView.Source = Settings.Common.BroucherWebsite + "/terms-and-conditions#mainContent";
                    _webView.EvaluateJavaScriptAsync(removeElementJavascript);
                    break;

                case FullPageBrowserViewType.ReportALeak:
                    this.Title = "Report a leak";
                    // Clears web view state through the platform service before the new source
                    // loads.
                    ClearSession();

                    _webView.Source = Settings.Common.ReportALeakUri;
                    break;

                case FullPageBrowserViewType.MakePayment:
                    this.Title = "Make a payment";
                    ClearSession();
                    activityIndPanel.IsVisible = false;
                    activityInd.IsRunning = false;
                    _webView.IsVisible = true;
                    // Loads a locally built HTML page rather than a URL, so nothing waits on a
                    // first navigation and the view is shown immediately above.
                    _webView.Source = new HtmlWebViewSource { Html = GetMakePaymentPostHtml(), BaseUrl = "MakePayment" };
                    myAccountSignOutRequired = true;
                    break;

                case FullPageBrowserViewType.PayNow:
                    this.Title = "Make a payment";
                    ClearSession();
                    if (Device.RuntimePlatform == Device.iOS)
                        NavigatedToExtendedView();

                    _webView.Source = Settings.Common.Website + Settings.Common.PayNowPath;
                    break;

                case FullPageBrowserViewType.HelpAndAdvice:
                    this.Title = "Help and Advice";
                    ClearSession();
                    if (Device.RuntimePlatform == Device.iOS)
                        NavigatedToExtendedView();

                    _webView.Source = Settings.Common.BroucherWebsite + Settings.Common.HelpAandAdvicePath;
                    break;

                case FullPageBrowserViewType.Facebook:
                    this.Title = "Facebook";
                    ClearSession();
                    if (Device.RuntimePlatform == Device.iOS)
                        NavigatedToExtendedView();

                    _webView.Source = Settings.Common.Facebook;
                    break;

                case FullPageBrowserViewType.Twitter:
                    this.Title = "Twitter";
                    ClearSession();
                    if (Device.RuntimePlatform == Device.iOS)
                        NavigatedToExtendedView();

                    _webView.Source = Settings.Common.Twitter;
                    break;

                case FullPageBrowserViewType.HTMLContent:
                    this.Title = this.pageTitle;
                    HtmlWebViewSource source = new HtmlWebViewSource();
                    source.Html = this.htmlContent;
                    _webView.Source = source;
                    _webView.IsVisible = true;
                    activityIndPanel.IsVisible = false;
                    activityInd.IsRunning = false;
                    break;
            }

            LogHelper.Logger?.Info($"{Title}.OnAppearing");
        }

        private string GetMakePaymentPostHtml()
        {
            // Fills placeholders in the template from Settings; each Replace substitutes every
            // occurrence and leaves the text unchanged if a placeholder is absent. For example, a
            // payment URI of "{WebsiteBaseUri}/pay" with a base of B becomes "B/pay".
            string html = Settings.GetMakePaymentPostHtml();
            string makePaymenUri = Settings.Common.MakePaymentUri;
            string makePaymenFinalUri = makePaymenUri.Replace("{WebsiteBaseUri}", Settings.Common.Website);
            html = html.Replace("{makePaymentUri}", makePaymenFinalUri);
            html = html.Replace("{apiAccessToken}", SessionContext.Current.ApiAccessToken);
            // Needs logged-in customer details; if CustomerDetails is null this throws before any
            // HTML is returned.
            html = html.Replace("{scheduleId}", UserContext.Current.CustomerDetails.ScheduleId.ToString());
            return html;
        }

        private void ClearSession()
        {
            // If no implementation is registered, the call returns null and nothing is cleared.
            var myService = DependencyService.Get<IWebViewHelperService>();
            if (myService != null)
            {
                myService.Clear();
            }
        }

        void SignOutFromMyAccount()
        {
            string signOutUri = Settings.Common.MyAccountSignOutUri;
            var uri = signOutUri.Replace("{WebsiteBaseUri}", Settings.Common.Website);
            var request = WebRequest.Create(uri);
            // Blocks the calling thread until the server answers, which is why OnDisappearing runs
            // this in the background.
            var response = request.GetResponse();
        }

        void NavigatedToExtendedView()
        {
            // Hides the busy panel and shows the web view without waiting for Navigated.
            activityIndPanel.IsVisible = false;
            activityInd.IsRunning = false;
            _webView.IsVisible = true;
        }
    }
}
