/*
 * Binds a cross-platform PDF web view control to an Android PdfWebViewAndroid view. The only
 * mapped property is Uri, which MapUri copies onto the platform view's NativeUri.
 * CreatePlatformView builds the Android view once, stores it and gives it the virtual view.
 * UpdateValue forwards each changed property name to that stored view after the base mapping has
 * run.
 */
using Microsoft.Maui.Handlers;

namespace MobileApp.PlatformHandlers;

/// <summary>
/// The pdf web view handler.
/// </summary>
public class PdfWebViewHandler : ViewHandler<MobileApp.PlatformControls.IPdfWebView, MobileApp.Platforms.Android.Handlers.PdfWebViewAndroid>, IPdfWebViewHandler
{
    /// <summary>
    /// Cached Android view. Once it is set, CreatePlatformView returns it instead of building a new
    /// one.
    /// </summary>
    private MobileApp.Platforms.Android.Handlers.PdfWebViewAndroid pdfAndroid;

    /// <summary>
    /// Gets the property mapper.
    /// </summary>
    public static IPropertyMapper<PlatformControls.IPdfWebView, IPdfWebViewHandler> Mapper => new PropertyMapper<PlatformControls.IPdfWebView, MobileApp.PlatformHandlers.IPdfWebViewHandler>(ViewHandler.ViewMapper)
    {
        [nameof(PlatformControls.IPdfWebView.Uri)] = MapUri,
    };
    /// <summary>
    /// Only the general view commands are inherited, because this handler adds none.
    /// </summary>
    public static CommandMapper<PlatformControls.IPdfWebView, IPdfWebViewHandler> CommandMapper => new CommandMapper<PlatformControls.IPdfWebView, MobileApp.PlatformHandlers.IPdfWebViewHandler>(ViewHandler.ViewCommandMapper)
    {
    };

    PlatformControls.IPdfWebView IPdfWebViewHandler.VirtualView => this.VirtualView;

    Platforms.Android.Handlers.PdfWebViewAndroid IPdfWebViewHandler.PlatformView => this.PlatformView;

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfWebViewHandler"/> class.
    /// </summary>
    public PdfWebViewHandler()
        : base(Mapper, CommandMapper)
    {
    }

    /// <summary>
    /// Map Uri
    /// </summary>
    public static void MapUri(IPdfWebViewHandler handler, PlatformControls.IPdfWebView view)
    {
        // Runs whenever the Uri mapping is applied, copying the control's value straight onto the
        // Android view.
        handler.PlatformView.NativeUri = view.Uri;
    }

    /// <inheritdoc/>
    protected override void ConnectHandler(Platforms.Android.Handlers.PdfWebViewAndroid platformView)
    {
        base.ConnectHandler(platformView);
    }

    /// <inheritdoc/>
    protected override void DisconnectHandler(Platforms.Android.Handlers.PdfWebViewAndroid platformView)
    {
        (base.PlatformView as Java.Lang.Object)?.Dispose();
        // Runs after the platform view has been disposed as a Java object on the line above.
        base.DisconnectHandler(platformView);
    }

    /// <inheritdoc/>
    protected override Platforms.Android.Handlers.PdfWebViewAndroid CreatePlatformView()
    {
        // Only the first call creates and binds the view. Later calls keep the virtual view it was
        // bound to then.
        if (this.pdfAndroid == null)
        {
            this.pdfAndroid = new Platforms.Android.Handlers.PdfWebViewAndroid(this.Context);
            this.pdfAndroid.SetVirtualView(this.VirtualView);
        }

        return this.pdfAndroid;
    }

    /// <inheritdoc/>
    public override void SetVirtualView(IView view)
    {
        base.SetVirtualView(view);
    }

    /// <inheritdoc/>
    public override void UpdateValue(string property)
    {
        base.UpdateValue(property);

        if (this.pdfAndroid != null)
        {
            // Receives the same property name after the base handler has mapped it.
            this.pdfAndroid.UpdateValue(base.PlatformView, property);
        }
    }
}
