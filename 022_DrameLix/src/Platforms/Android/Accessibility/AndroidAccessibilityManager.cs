using Android.Content;
using Android.Views.Accessibility;
using DrameLix.Accessibility;
using Microsoft.Maui.Controls;
using AView = Android.Views.View;

namespace DrameLix.Platforms.Android.Accessibility;

/// <summary>
/// Screen reader support on Android: TalkBack counts as on while touch exploration is enabled; announcements
/// go out as accessibility events and focus moves to the native view of a MAUI element.
/// </summary>
public class AndroidAccessibilityManager : IAccessibilityManager
{
    private readonly AccessibilityManager? _accessibilityManager;

    public AndroidAccessibilityManager(Context context)
    {
        _accessibilityManager = context.GetSystemService(Context.AccessibilityService) as AccessibilityManager;
    }

    public bool IsAccessibilityEnabled()
    {
        return _accessibilityManager is { IsEnabled: true, IsTouchExplorationEnabled: true };
    }

    public void SetAnnouncement(string text)
    {
        if (!IsAccessibilityEnabled())
        {
            return;
        }

        AccessibilityEvent announcement = AccessibilityEvent.Obtain(EventTypes.Announcement);
        announcement.Text.Add(new Java.Lang.String(text));
        _accessibilityManager!.SendAccessibilityEvent(announcement);
    }

    public void SetFocus(VisualElement element)
    {
        if (element?.Handler?.PlatformView is AView view)
        {
            view.SendAccessibilityEvent(EventTypes.ViewFocused);
        }
    }
}
