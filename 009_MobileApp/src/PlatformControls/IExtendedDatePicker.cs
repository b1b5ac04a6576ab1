using Microsoft.Maui;
using MobileApp.PlatformControls.Enums;

namespace MobileApp.PlatformControls;

/// <summary>
/// Date picker that also accepts a null date and records whether the dialog was cancelled.
/// </summary>
public interface IExtendedDatePicker : IDatePicker
{
    Action? DialogDismissed { get; set; }
    DateTime? OriginalDate { get; set; }

    bool WasCancelled { get; set; }
    PickerKindEnum PickerKind { get; set; }

    string PlaceHolder { get; set; }

    DateTime? NullableDate { get; set; }

    bool IsNullable { get; set; }

    void ClearDate();

    /// <summary>
    /// Allows to set a falsse date that is not initialized in the DatePicker (ex Basel 30th february)
    /// </summary>
    void AssignValue();
}
