/*
 * Platform hook raising events when the keyboard shows or hides, with a release method.
 */
namespace MobileApp.PlatformsHooks;

public interface IKeyboardHook
{
    event EventHandler KeyboardIsShown;

    event EventHandler KeyboardIsHidden;

    void ReleaseKeyboardHook();
}
