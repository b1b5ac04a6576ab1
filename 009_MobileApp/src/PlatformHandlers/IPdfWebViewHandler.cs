/*
 * Narrows the handler's VirtualView and PlatformView to the PDF web view interface and its Android
 * control.
 */
using Microsoft.Maui.Handlers;
using MobileApp.Platforms.Android.Handlers;


namespace MobileApp.PlatformHandlers;

public interface IPdfWebViewHandler : IViewHandler
{
    new PlatformControls.IPdfWebView VirtualView { get; }

    new PdfWebViewAndroid PlatformView { get; }
}
