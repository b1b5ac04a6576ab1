// The console device's browser behind a WebView: it loads an address as a web view does (NativeViews: when shown and
// whenever its source changes), GET with the redirects followed; each address raises Navigating (a cancel stops
// there), the last one Navigated with the outcome. `tap` on a <web: …> line prints the page's text as it was loaded,
// as "[web] <address>: <text>".
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FormsDevice
{
    internal static class Browser
    {
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        static readonly ConditionalWeakTable<WebView, string> Loaded = new ConditionalWeakTable<WebView, string>();

        internal static async void Load(WebView web, UrlWebViewSource source)
        {
            var url = source.Url;
            for (var hops = 0; hops < 10; hops++)
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, hops == 0 ? source : new UrlWebViewSource { Url = url }, url);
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
                    Loaded.AddOrUpdate(web, $"[web] {url}: {await response.Content.ReadAsStringAsync()}");
                    result = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is NotSupportedException)
                {
                    Loaded.AddOrUpdate(web, $"[web] {url}: {e.Message}");
                }
                if (web.Source == source)
                    web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, result));
                return;
            }
        }

        internal static void Show(WebView web)
        {
            if (Loaded.TryGetValue(web, out var page))
                Screen.Print(page);
        }
    }
}
