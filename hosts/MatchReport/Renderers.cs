using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms;

namespace MatchReport
{
    /// <summary>
    /// The platform's renderers of the two views that load something (the Android head's HybridWebViewRenderer and
    /// PdfViewRenderer), for the console screen: a web view loads its page, sending the access token as the
    /// Api-Authorize header when it loads the address it was made with, and shows the page it got; a PDF view
    /// prints the file it shows and its page count.
    /// </summary>
    public static class Renderers
    {
        static readonly HttpClient Http = new HttpClient();

        public static void Attach(Application app) => app.DescendantAdded += (sender, e) =>
        {
            switch (e.Element)
            {
                case HybridWebView web:
                    web.PropertyChanged += (s, a) =>
                    {
                        if (a.PropertyName == WebView.SourceProperty.PropertyName)
                            Load(web);
                    };
                    Load(web);
                    break;
                case PdfView pdf when File.Exists(pdf.FilePath):
                    var pages = Regex.Matches(File.ReadAllText(pdf.FilePath), @"/Type\s*/Page\b").Count;
                    FormsDevice.Screen.Print($"[pdf] {pdf.FilePath}: {pages} page(s)");
                    break;
            }
        };

        static async void Load(HybridWebView web)
        {
            if (!(web.Source is UrlWebViewSource source) || string.IsNullOrEmpty(source.Url))
                return;
            IWebViewController controller = web;
            controller.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url));
            var result = WebNavigationResult.Success;
            string html;
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, source.Url))
                {
                    if (!string.IsNullOrWhiteSpace(web.AccessToken) && source.Url == web.OriginalUrl)
                        request.Headers.Add("Api-Authorize", web.AccessToken);
                    using (var response = await Http.SendAsync(request))
                        html = await response.Content.ReadAsStringAsync();
                }
            }
            catch (HttpRequestException ex)
            {
                html = ex.Message;
                result = WebNavigationResult.Failure;
            }
            web.Source = new HtmlWebViewSource { Html = html, BaseUrl = source.Url };
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, result));
        }
    }
}
