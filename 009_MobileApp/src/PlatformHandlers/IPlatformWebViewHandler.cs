/*
 * Narrows the handler's VirtualView and PlatformView to the platform web view interface and its
 * Android control.
 */
using Microsoft.Maui.Handlers;
using MobileApp.Platforms.Android.Handlers;

namespace MobileApp.PlatformHandlers;

public interface IPlatformWebViewHandler : IViewHandler
{
    new PlatformControls.IPlatformWebView VirtualView { get; }

    new PlatformWebViewAndroid PlatformView { get; }
}
