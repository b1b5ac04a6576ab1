/*
 * Two handlers tie cross-platform views to Android views. Each builds its property mapper on the
 * base ViewMapper, so standard view properties still map. Each creates its Android view in
 * CreatePlatformView and exposes VirtualView and PlatformView through its own interface.
 */
using Microsoft.Maui.Handlers;
using MobileApp.PlatformControls;
using MobileApp.Platforms.Android.Handlers;

namespace MobileApp.PlatformHandlers;

/// <summary>
/// The handler of PlatformWebView (MauiProgram): its source loaded in a PlatformWebViewAndroid, which reports
/// back to it; reload and back go to the Android view.
/// </summary>
public class PlatformWebViewHandler : ViewHandler<IPlatformWebView, PlatformWebViewAndroid>, IPlatformWebViewHandler
{
    /// <summary>
    /// An expression-bodied property, so each read builds a new mapper; the constructor reads it
    /// once per handler.
    /// </summary>
    public static IPropertyMapper<IPlatformWebView, IPlatformWebViewHandler> Mapper => new PropertyMapper<IPlatformWebView, IPlatformWebViewHandler>(ViewHandler.ViewMapper)
    {
        [nameof(IPlatformWebView.Source)] = MapSource,
        [nameof(IPlatformWebView.ScrollEnabled)] = MapScrollEnabled,
    };

    /// <summary>
    /// Also built anew on each read; Reload and GoBack are keyed by the IWebView names and
    /// forwarded without their arguments.
    /// </summary>
    public static CommandMapper<IPlatformWebView, IPlatformWebViewHandler> CommandMapper => new CommandMapper<IPlatformWebView, IPlatformWebViewHandler>(ViewHandler.ViewCommandMapper)
    {
        [nameof(IWebView.Reload)] = (handler, view, args) => handler.PlatformView.Reload(),
        [nameof(IWebView.GoBack)] = (handler, view, args) => handler.PlatformView.GoBack(),
    };

    public PlatformWebViewHandler()
        : base(Mapper, CommandMapper)
    {
    }

    IPlatformWebView IPlatformWebViewHandler.VirtualView => this.VirtualView;

    PlatformWebViewAndroid IPlatformWebViewHandler.PlatformView => this.PlatformView;

    /// <summary>
    /// The Android view gets the virtual view at creation, before any property is mapped.
    /// </summary>
    protected override PlatformWebViewAndroid CreatePlatformView() => new PlatformWebViewAndroid(this.Context) { VirtualView = this.VirtualView };

    /// <summary>
    /// An address is opened; HTML is loaded with the server's address as its base.
    /// </summary>
    public static void MapSource(IPlatformWebViewHandler handler, IPlatformWebView view)
    {
        switch (view.Source)
        {
            // A URL source with a null or empty address, and any other source type, loads nothing
            // and leaves the current page.
            case Microsoft.Maui.Controls.UrlWebViewSource url when !string.IsNullOrEmpty(url.Url):
                handler.PlatformView.LoadUrl(url.Url);
                break;
            case Microsoft.Maui.Controls.HtmlWebViewSource html:
                // Relative links in the HTML resolve against BaseUrl, or against the view's
                // BaseServerUrl when BaseUrl is null; no history URL is given.
                handler.PlatformView.LoadDataWithBaseURL(html.BaseUrl ?? view.BaseServerUrl, html.Html, "text/html", "UTF-8", null);
                break;
        }
    }

    public static void MapScrollEnabled(IPlatformWebViewHandler handler, IPlatformWebView view)
    {
        // Both scroll bars follow ScrollEnabled together.
        handler.PlatformView.VerticalScrollBarEnabled = view.ScrollEnabled;
        handler.PlatformView.HorizontalScrollBarEnabled = view.ScrollEnabled;
    }
}

/// <summary>
/// The handler of SampleView (MauiProgram): its text in a SampleViewAndroid.
/// </summary>
public class SampleViewHandler : ViewHandler<ISampleView, SampleViewAndroid>, ISampleViewHandler
{
    /// <summary>
    /// Null text shows as empty.
    /// </summary>
    public static IPropertyMapper<ISampleView, ISampleViewHandler> Mapper => new PropertyMapper<ISampleView, ISampleViewHandler>(ViewHandler.ViewMapper)
    {
        [nameof(ISampleView.TextContent)] = (handler, view) => handler.PlatformView.Text = view.TextContent ?? string.Empty,
    };

    public SampleViewHandler()
        : base(Mapper)
    {
    }

    ISampleView ISampleViewHandler.VirtualView => this.VirtualView;

    SampleViewAndroid ISampleViewHandler.PlatformView => this.PlatformView;

    protected override SampleViewAndroid CreatePlatformView() => new SampleViewAndroid(this.Context);
}
