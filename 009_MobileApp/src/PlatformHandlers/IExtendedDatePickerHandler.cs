/*
 * Narrows a view handler's VirtualView and PlatformView to the extended date picker interface and
 * its Android control type.
 */
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Handlers;
using MobileApp.Platforms.Android.Handlers;

namespace MobileApp.PlatformHandlers;
public interface IExtendedDatePickerHandler : IViewHandler
{
    new PlatformControls.IExtendedDatePicker VirtualView { get; }

    new ExtendedMauiDatePickerAndroid PlatformView { get; }
}
