// Stand-in for Mono.Android's menus: a menu resource inflated into items (the layout resources, Android.Content.Res.Packaged.cs),
// items that keep their title, visibility, check and action view; the device shows visible items and taps them.
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum WindowFeatures { NoTitle = 1 }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title) { ItemId = itemId; Title = title; }
        public int ItemId { get; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public View ActionView { get; set; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetChecked(bool isChecked) { IsChecked = isChecked; return this; }
        public IMenuItem SetTitle(Java.Lang.ICharSequence title) { Title = title?.ToString(); return this; }
        /// <summary>
        /// The icon is dropped and the item left unchanged, where Android sets it on the item.
        /// </summary>
        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon) => this;
    }

    public class Menu : Java.Lang.Object, IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();
        public IMenuItem FindItem(int id) => Items.Find(i => i.ItemId == id);
    }

    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;
        public MenuInflater(Context context) { this.context = context; }
        public void Inflate(int menuRes, IMenu menu) => Android.Content.Res.PackagedResources.InflateMenu(context, menuRes, (Menu)menu);
    }
}

namespace Android.App
{
    /// <summary>The framework fragments' manager: dialog fragments shown by tag.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        public readonly Dictionary<string, DialogFragment> Shown = new Dictionary<string, DialogFragment>();
    }

    public class DialogFragment : Java.Lang.Object
    {
        public Dialog Dialog { get; private set; }
        public Activity Activity { get; private set; }
        public virtual Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState) => null;
        /// <summary>
        /// The dialog is made and shown within this call. Android commits a fragment transaction
        /// and creates the dialog later in the fragment's lifecycle.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = AndroidDevice.Current.ForegroundActivity;
            manager.Shown[tag ?? ""] = this;
            Dialog = OnCreateDialog(null);
            Dialog?.Show();
        }
        /// <summary>
        /// Only the dialog closes here; Android's Dismiss also removes the fragment.
        /// </summary>
        public void Dismiss() => Dialog?.Dismiss();
    }

    /// <summary>A date dialog: the device answers it with a date (yyyy-MM-dd).</summary>
    public class DatePickerDialog : AlertDialog
    {
        readonly System.EventHandler<DateSetEventArgs> callBack;
        public DatePickerDialog(Context context, System.EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            DatePicker = new Android.Widget.DatePicker(context) { DateTime = new System.DateTime(year, monthOfYear + 1, dayOfMonth) };
        }
        public Android.Widget.DatePicker DatePicker { get; }
        public System.DateTime Date => DatePicker.DateTime;
        public void SetDate(System.DateTime date) { DatePicker.DateTime = date; callBack?.Invoke(this, new DateSetEventArgs(date)); Dismiss(); }

        public class DateSetEventArgs : System.EventArgs
        {
            public DateSetEventArgs(System.DateTime date) { Date = date; }
            public System.DateTime Date { get; }
        }
    }
}
