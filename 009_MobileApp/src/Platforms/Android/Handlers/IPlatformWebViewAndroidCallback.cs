/*
 * Callback contract that the Android web view notifies when loading finishes.
 */
namespace MobileApp.Platforms.Android.Handlers;
public interface IPlatformWebViewAndroidCallback
{
    void OnLoadFinished();
}
