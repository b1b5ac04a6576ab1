// The console device's browser behind a WebView: `tap` on a <web: …> line loads its address as a web view does,
// GET with the redirects followed; each address raises Navigating (a cancel stops there), the last one Navigated
// with the outcome, and the page's text is printed as "[web] <address>: <text>".
using System;
using System.Net.Http;
using Xamarin.Forms;

namespace FormsDevice
{
    internal static class Browser
    {
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        internal static async void Load(WebView web, string url)
        {
            for (var hops = 0; hops < 10; hops++)
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                web.SendNavigating(navigating);
                if (navigating.Cancel)
                    return;
                var result = WebNavigationResult.Failure;
                try
                {
                    using var response = await Http.GetAsync(url);
                    if ((int)response.StatusCode >= 300 && (int)response.StatusCode < 400 && response.Headers.Location != null)
                    {
                        url = new Uri(new Uri(url), response.Headers.Location).AbsoluteUri;
                        continue;
                    }
                    Screen.Print($"[web] {url}: {await response.Content.ReadAsStringAsync()}");
                    result = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
                }
                catch (HttpRequestException e)
                {
                    Screen.Print($"[web] {url}: {e.Message}");
                }
                web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
                return;
            }
        }
    }
}
