/*
 * Android date picker handler whose Date, Format and NullableDate changes all go through
 * MapNullableDate. It shows the placeholder while there is no nullable date and otherwise falls
 * back to the standard date mapping. The dialog it creates writes the picked date back before
 * remapping.
 */
using Android.App;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using MobileApp.Ui.Customs;

namespace MobileApp.Platforms.Android.Handlers;

/// <summary>
/// The handler of CustomDatePickerNullable (MauiProgram): without a date the picker shows its placeholder; a date
/// picked in the dialog becomes its nullable date.
/// </summary>
public class CustomDatePickerNullableHandler : DatePickerHandler
{
    /// <summary>
    /// Built on the base Mapper, so every other property keeps its standard mapping.
    /// </summary>
    public static IPropertyMapper<IDatePicker, IDatePickerHandler> NullableMapper = new PropertyMapper<IDatePicker, IDatePickerHandler>(Mapper)
    {
        [nameof(IDatePicker.Date)] = MapNullableDate,
        [nameof(IDatePicker.Format)] = MapNullableDate,
        [nameof(ICustomDatePickerNullable.NullableDate)] = MapNullableDate,
    };

    public CustomDatePickerNullableHandler()
        : base(NullableMapper, CommandMapper)
    {
    }

    protected override DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        => new DatePickerDialog(this.Context, (o, e) =>
        {
            this.VirtualView.Date = e.Date;
            (this.VirtualView as ICustomDatePickerNullable)?.AssignValue();
            // Runs after Date is set and AssignValue is called, so the remap sees the state they
            // leave.
            MapNullableDate(this, this.VirtualView);
        }, year, month, day);

    public static void MapNullableDate(IDatePickerHandler handler, IDatePicker datePicker)
    {
        if (datePicker is ICustomDatePickerNullable nullable && nullable.NullableDate == null && handler.PlatformView is MauiDatePicker platformView)
        {
            // A null placeholder shows empty text.
            platformView.Text = nullable.PlaceHolder ?? string.Empty;
        }
        else
        {
            MapDate(handler, datePicker);
        }
    }
}
