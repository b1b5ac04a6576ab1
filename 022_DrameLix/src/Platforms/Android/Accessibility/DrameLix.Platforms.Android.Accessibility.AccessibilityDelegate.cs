using System;
using Android.Views;
using Android.Views.Accessibility;
using DrameLix.Accessibility;

namespace DrameLix.Platforms.Android.Accessibility;

/// <summary>
/// Accessibility delegate for Android.
/// </summary>
public class AccessibilityDelegate : View.AccessibilityDelegate
{
    private readonly ControlType _controlType;

    public AccessibilityDelegate( ControlType controlType )
    {
        _controlType = controlType;
    }

    /// <summary>
    /// Initializes an View.AccessibilityNodeInfo with information about the host view.
    /// The default implementation behaves as ViewGroup.OnInitializeAccessibilityNodeInfo for none-null group children.
    ///
    /// Subclasses should override this method, call the super implementation, and set additional attributes.
    /// </summary>
    /// <param name="host">The View hosting the delegate.</param>
    /// <param name="info">The instance to initialize.</param>
    public override void OnInitializeAccessibilityNodeInfo( View? host, AccessibilityNodeInfo? info )
    {
        base.OnInitializeAccessibilityNodeInfo( host, info );
        switch (_controlType)
        {
            case ControlType.Button:
                info!.ClassName = "android.widget.Button";
                info.Clickable  = true;
                break;
            default:
                // Only Button is mapped. Any other control type throws whenever accessibility
                // builds node info for the view.
                throw new ArgumentOutOfRangeException();
        }
    }
}
