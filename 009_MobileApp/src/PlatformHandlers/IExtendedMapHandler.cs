/*
 * Narrows the handler's VirtualView and PlatformView to the map interface and the Android MapView.
 */
using Android.Gms.Maps;
using Microsoft.Maui.Handlers;
using MobileApp.Platforms.Android.Handlers;


namespace MobileApp.PlatformHandlers;

public interface IExtendedMapHandler : IViewHandler
{
    new PlatformControls.IExtendedMap VirtualView { get; }

    new MapView PlatformView { get; }
}
