using MobileApp.Logic.Platform.Hook;

namespace Telmerix.Hooks
{
    /// <summary>
    /// IPageHook: nothing platform-side happens when a page shows or hides.
    /// </summary>
    public class PageHook : IPageHook
    {
        public void OnAppearing(bool isModal)
        {
        }

        public void OnDisappearing()
        {
        }
    }

    /// <summary>
    /// IDeviceOrientationHook: the orientation follows the screen size of the device hook.
    /// </summary>
    public class DeviceOrientationHook : IDeviceOrientationHook
    {
        public DeviceOrientations GetOrientation() => Xamarin.Forms.DependencyService.Get<IDeviceHook>().IsLandscape() ? DeviceOrientations.Landscape : DeviceOrientations.Portrait;
    }
}
