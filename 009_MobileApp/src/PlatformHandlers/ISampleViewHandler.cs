/*
 * Narrows the handler's VirtualView and PlatformView to the sample view interface and its Android
 * control.
 */
using Microsoft.Maui.Handlers;
using MobileApp.Platforms.Android.Handlers;

namespace MobileApp.PlatformHandlers;

public interface ISampleViewHandler : IViewHandler
{
    new PlatformControls.ISampleView VirtualView { get; }

    new SampleViewAndroid PlatformView { get; }
}
