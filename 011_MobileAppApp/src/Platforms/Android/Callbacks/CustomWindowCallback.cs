using Android.Views;
using WindowCallback = Android.Views.Window.ICallback;

namespace MobileApp.App.Platforms.Android.Callbacks;

/// <summary>
/// Window callback that hands every call on to the window's original callback, except the window's first focus
/// change, which it drops.
/// </summary>
public class CustomWindowCallback : Java.Lang.Object, WindowCallback
{
    private readonly WindowCallback? _originalCallback;
    private bool _firstFocusChangeDropped;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomWindowCallback"/> class.
    /// </summary>
    /// <param name="originalCallback">The window's callback until now, kept to hand the calls on to.</param>
    public CustomWindowCallback(WindowCallback? originalCallback)
    {
        _originalCallback = originalCallback;
    }

    public bool DispatchTouchEvent(MotionEvent e) => _originalCallback?.DispatchTouchEvent(e) ?? false;

    public bool DispatchKeyEvent(KeyEvent e) => _originalCallback?.DispatchKeyEvent(e) ?? false;

    public void OnWindowFocusChanged(bool hasFocus)
    {
        if (!_firstFocusChangeDropped)
        {
            _firstFocusChangeDropped = true;
            return;
        }

        _originalCallback?.OnWindowFocusChanged(hasFocus);
    }
}
