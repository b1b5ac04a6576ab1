/*
 * Declares the platform service for accessibility checks, spoken announcements and moving focus.
 */
using Microsoft.Maui.Controls;

namespace DrameLix.Accessibility;

public enum ControlType
{
    Default,
    Button
}

public interface IAccessibilityManager
{
    bool IsAccessibilityEnabled();

    void SetAnnouncement(string text);

    void SetFocus(VisualElement element);
}
