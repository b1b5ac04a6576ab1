/*
 * Watches every global layout pass of the activity's decor view and compares the current input
 * method visibility with the last seen state. It raises KeyboardIsShown or KeyboardIsHidden only
 * when that state changes. The constructor attaches the listener and ReleaseKeyboardHook detaches
 * it, both through MainActivity.Instance, so the hook must be created after the activity exists.
 */
using System;
using Android.Views;
using Android.Views.InputMethods;
using MobileApp.PlatformsHooks;

namespace MobileApp.Platforms.Android.Hooks;

/// <summary>
/// Raises shown/hidden events from the activity's decor view layout passes, treating a visible
/// input method window inset as keyboard shown.
/// </summary>
public class KeyboardHook : Java.Lang.Object, IKeyboardHook, ViewTreeObserver.IOnGlobalLayoutListener
{
    private InputMethodManager inputMethodManager;

    /// <summary>
    /// Last reported state, starting false, so a keyboard already open at construction raises
    /// KeyboardIsShown on the first layout pass.
    /// </summary>
    private bool wasShown;

    public event EventHandler KeyboardIsShown;
    public event EventHandler KeyboardIsHidden;

    public KeyboardHook()
    {
        this.GetInputMethodManager();
        this.SubscribeEvents();
    }

    public void OnGlobalLayout()
    {
        this.GetInputMethodManager();

        if (!this.wasShown && IsCurrentlyShown())
        {
            this.KeyboardIsShown?.Invoke(this, EventArgs.Empty);
            this.wasShown = true;
        }
        // Keyboard is not Shown anymore
        else if (this.wasShown && !IsCurrentlyShown())
        {
            this.KeyboardIsHidden?.Invoke(this, EventArgs.Empty);
            this.wasShown = false;
        }
    }

    private static bool IsCurrentlyShown()
    {
        var activity = MainActivity.Instance;
        // RootWindowInsets exists only from API 23, so older devices always report hidden and
        // never raise either event.
        if (activity?.Window == null || (int)global::Android.OS.Build.VERSION.SdkInt < 23)
        {
            return false;
        }
        var insets = activity.Window.DecorView.RootWindowInsets;
        if (insets == null)
        {
            return false;
        }
        if ((int)global::Android.OS.Build.VERSION.SdkInt >= 30)
        {
            return insets.IsVisible(WindowInsets.Type.Ime());
        }
        // Before API 30 the keyboard is inferred from the bottom inset: with a 48 px navigation
        // bar the stable inset stays 48, while an open keyboard raises the system window inset to
        // several hundred, making the comparison true.
        return insets.SystemWindowInsetBottom > insets.StableInsetBottom;
    }

    private void GetInputMethodManager()
    {
        // A zero handle means the Java peer was disposed, so the manager is fetched again rather
        // than reused.
        if (this.inputMethodManager == null || this.inputMethodManager.Handle == IntPtr.Zero)
        {
            var context = MainActivity.Instance;
            if (context != null)
            {
                this.inputMethodManager = context.GetSystemService(global::Android.Content.Context.InputMethodService) as InputMethodManager;
            }
        }
    }

    private void SubscribeEvents()
    {
        var activity = MainActivity.Instance;
        // With no activity at construction, no listener is added and this instance never raises
        // events.
        if (activity != null)
        {
            activity.Window.DecorView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }
    }

    public void ReleaseKeyboardHook()
    {
        var activity = MainActivity.Instance;
        if (activity != null)
        {
            activity.Window.DecorView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }
        this.inputMethodManager = null;
    }
}
