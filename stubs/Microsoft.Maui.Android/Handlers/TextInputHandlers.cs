// Stand-in for MAUI's Android entry and time picker handlers (Core's net10.0-android build): edit texts holding the
// entry's text and the time in the picker's format, whose mappers a head appends to. Compiled into the Android
// projects that set MauiAndroidHandlers, where they and their interfaces take the place of the served net10.0 ones.
using Android.Content;
using AndroidX.AppCompat.Widget;

namespace Microsoft.Maui.Platform
{
    public class MauiTimePicker : AppCompatEditText
    {
        public MauiTimePicker(Context context) : base(context) { Focusable = true; }
    }
}

namespace Microsoft.Maui.Handlers
{
    using Microsoft.Maui.Platform;

    public partial interface IEntryHandler : IViewHandler
    {
        new IEntry VirtualView { get; }

        new AppCompatEditText PlatformView { get; }
    }

    public partial class EntryHandler : ViewHandler<IEntry, AppCompatEditText>, IEntryHandler
    {
        public static IPropertyMapper<IEntry, IEntryHandler> Mapper = new PropertyMapper<IEntry, IEntryHandler>(ViewMapper)
        {
            [nameof(IEntry.Text)] = (handler, entry) => handler.PlatformView.Text = entry.Text,
        };

        public EntryHandler() : base(Mapper)
        {
        }

        IEntry IEntryHandler.VirtualView => VirtualView;

        AppCompatEditText IEntryHandler.PlatformView => PlatformView;

        protected override AppCompatEditText CreatePlatformView() => new AppCompatEditText(this.Context);
    }

    public partial interface ITimePickerHandler : IViewHandler
    {
        new ITimePicker VirtualView { get; }

        new MauiTimePicker PlatformView { get; }
    }

    public partial class TimePickerHandler : ViewHandler<ITimePicker, MauiTimePicker>, ITimePickerHandler
    {
        public static IPropertyMapper<ITimePicker, ITimePickerHandler> Mapper = new PropertyMapper<ITimePicker, ITimePickerHandler>(ViewMapper)
        {
            [nameof(ITimePicker.Time)] = MapTime,
            [nameof(ITimePicker.Format)] = MapTime,
        };

        public TimePickerHandler() : base(Mapper)
        {
        }

        ITimePicker ITimePickerHandler.VirtualView => VirtualView;

        MauiTimePicker ITimePickerHandler.PlatformView => PlatformView;

        protected override MauiTimePicker CreatePlatformView() => new MauiTimePicker(this.Context);

        static void MapTime(ITimePickerHandler handler, ITimePicker timePicker)
            => handler.PlatformView.Text = timePicker.Time.HasValue ? System.DateTime.Today.Add(timePicker.Time.Value).ToString(string.IsNullOrEmpty(timePicker.Format) ? "t" : timePicker.Format) : string.Empty;
    }
}
