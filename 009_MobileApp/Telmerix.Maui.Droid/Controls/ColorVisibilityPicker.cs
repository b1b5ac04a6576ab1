namespace MobileApp.Ui.Extendeds;

/// <summary>
/// The picker ExtendedMauiDatePickerAndroid names (its text hidden by colour while it holds no value); no file of the
/// engine uses it beyond that name.
/// </summary>
public class ColorVisibilityPicker : Microsoft.Maui.Controls.Picker
{
}
