using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Cyveto
{
    /// <summary>
    /// What the platform's renderers do for the app's views that the console device leaves undone: a web view that
    /// is shown loads its address (Navigating, then Navigated unless the app cancels it) and runs the page's scripts,
    /// and a scroll view scrolls where it is asked. The console device draws no web pages and has no script engine or
    /// scroll bars, so a load ends at once, a script answers nothing and a scroll ends where it was asked to.
    /// </summary>
    public static class Renderers
    {
        static readonly ConditionalWeakTable<Element, object> Attached = new ConditionalWeakTable<Element, object>();

        public static void Attach(Element element)
        {
            if (!(element is WebView || element is ScrollView) || Attached.TryGetValue(element, out _))
                return;
            Attached.Add(element, null);
            if (element is ScrollView scroll)
            {
                ((IScrollViewController)scroll).ScrollToRequested += (sender, e) =>
                {
                    ((IScrollViewController)scroll).SetScrolledPosition(e.ScrollX, e.ScrollY);
                    ((IScrollViewController)scroll).SendScrollFinished();
                };
                return;
            }
            var web = (WebView)element;
            web.EvaluateJavaScriptRequested += script => Task.FromResult<string>(null);
            web.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load(web);
            };
            Load(web);
        }

        static void Load(WebView web)
        {
            if (!(web.Source is UrlWebViewSource source) || string.IsNullOrEmpty(source.Url))
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, source.Url);
                ((IWebViewController)web).SendNavigating(navigating);
                if (!navigating.Cancel)
                    ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success));
            });
        }
    }
}
