// What the platform's web view does on the console device, as stubs/FormsDevice's NativeViews does for Xamarin.Forms,
// for a web view with no platform view (a joined platform's web view loads its own page): it loads its page when it
// is shown and whenever its source changes (Navigating, then, unless the app cancels it, Navigated with the page's
// HTTP outcome).
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MauiDevice
{
    internal static class WebViews
    {
        static readonly HttpClient Http = new HttpClient();
        static readonly ConditionalWeakTable<WebView, object> Attached = new ConditionalWeakTable<WebView, object>();

        // Called for each element of a page shown, once it is there.
        internal static void Attach(Element element)
        {
            if (element is not WebView { Handler: null } web || !Attached.TryAdd(web, null))
                return;
            web.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load(web);
            };
            Load(web);
        }

        static async void Load(WebView web)
        {
            if (web.Source is not UrlWebViewSource source || string.IsNullOrEmpty(source.Url))
                return;
            var url = source.Url;
            if (((IWebView)web).Navigating(WebNavigationEvent.NewPage, url))
                return;
            WebNavigationResult result;
            try
            {
                using var response = await Http.GetAsync(url);
                result = response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is NotSupportedException)
            {
                result = WebNavigationResult.Failure;
            }
            if (web.Source == source)
                ((IWebView)web).Navigated(WebNavigationEvent.NewPage, url, result);
        }
    }
}
