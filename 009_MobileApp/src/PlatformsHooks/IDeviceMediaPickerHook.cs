/*
 * Picture picker hook whose results arrive through the PictureResult event rather than return
 * values, with separate events to show and hide a waiting state and settable maximal width and
 * height.
 */
using MobileApp.PlatformsHooks.Events;

namespace MobileApp.PlatformsHooks;

public interface IDeviceMediaPickerHook
{
    int MaximalWidth { get; set; }

    int MaximalHeight { get; set; }

    void TakeOrSelectPicture(bool imageAlreadyTaken = false, bool isReadOnly = false, bool multiplePickAllowed = false, int multiplePickMax = 1);

    event EventHandler<MediaPickerEventArgs> PictureResult;

    event EventHandler<EventArgs> ShowWaiting;

    event EventHandler<EventArgs> HideWaiting;

    void TakePicture(string overlayPicture);

    void SelectPicture();
}
