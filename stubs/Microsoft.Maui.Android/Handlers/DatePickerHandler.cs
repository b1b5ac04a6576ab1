// Stand-in for MAUI's Android date picker handler (Core's net10.0-android build): the picker is an edit text showing
// the date in the picker's format; a click opens the date dialog, whose date becomes the picker's. Compiled into
// the Android projects that set MauiAndroidHandlers, where it takes the place of the served net10.0 handler.
using Android.App;
using Android.Content;
using AView = Android.Views.View;

namespace Microsoft.Maui.Platform
{
    public class MauiDatePicker : AndroidX.AppCompat.Widget.AppCompatEditText, AView.IOnClickListener
    {
        public MauiDatePicker(Context context) : base(context)
        {
            Focusable = true;
            SetOnClickListener(this);
        }

        public System.Action ShowPicker { get; set; }

        public System.Action HidePicker { get; set; }

        public void OnClick(AView v) => ShowPicker?.Invoke();
    }
}

namespace Microsoft.Maui.Handlers
{
    using Microsoft.Maui.Platform;

    public partial class DatePickerHandler : ViewHandler<IDatePicker, MauiDatePicker>, IDatePickerHandler
    {
        public static IPropertyMapper<IDatePicker, IDatePickerHandler> Mapper = new PropertyMapper<IDatePicker, IDatePickerHandler>(ViewMapper)
        {
            [nameof(IDatePicker.Date)] = MapDate,
            [nameof(IDatePicker.Format)] = MapDate,
        };

        public static CommandMapper<IPicker, IDatePickerHandler> CommandMapper = new(ViewCommandMapper);

        DatePickerDialog dialog;

        public DatePickerHandler() : base(Mapper, CommandMapper)
        {
        }

        public DatePickerHandler(IPropertyMapper mapper, CommandMapper commandMapper) : base(mapper ?? Mapper, commandMapper ?? CommandMapper)
        {
        }

        IDatePicker IDatePickerHandler.VirtualView => VirtualView;

        object IDatePickerHandler.PlatformView => PlatformView;

        protected override MauiDatePicker CreatePlatformView() => new MauiDatePicker(this.Context) { ShowPicker = ShowPickerDialog, HidePicker = () => dialog?.Dismiss() };

        protected virtual DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
            => new DatePickerDialog(this.Context, (o, e) => VirtualView.Date = e.Date, year, month, day);

        void ShowPickerDialog()
        {
            var date = VirtualView.Date ?? System.DateTime.Today;
            dialog = CreateDatePickerDialog(date.Year, date.Month - 1, date.Day);
            dialog.Show();
        }

        public static void MapDate(IDatePickerHandler handler, IDatePicker datePicker)
        {
            if (handler.PlatformView is MauiDatePicker platformView)
            {
                platformView.Text = datePicker.Date?.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format) ?? string.Empty;
            }
        }
    }
}
