/*
 * Names the picker display styles, with Automatic first at zero.
 */
namespace MobileApp.PlatformControls.Enums;

public enum PickerKindEnum
{
    Automatic,
    Wheels,
    Compact,
    Inline
}
