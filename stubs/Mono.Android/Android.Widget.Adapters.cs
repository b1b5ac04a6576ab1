// Stand-in for Mono.Android's adapter-backed widgets: an adapter view asks its adapter for a view per item and
// holds those views as its children, so the device shows and taps them like any other view.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public interface IListAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public event EventHandler DataSetChanged;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly IList<T> items;
        /// <summary>
        /// The textViewResourceId is ignored, and every item becomes a plain text view. Android
        /// inflates the given layout.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) { Context = context; items = objects; }
        public Context Context { get; }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => new Java.Lang.String(items[position]?.ToString());
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
            => new TextView(Context) { Id = Android.Resource.Id.Text1, Text = items[position]?.ToString() };
    }

    public abstract class AbsListView : ViewGroup
    {
        IListAdapter adapter;
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.DataSetChanged -= Refill;
                adapter = value;
                if (adapter is BaseAdapter added) added.DataSetChanged += Refill;
                Refill(this, EventArgs.Empty);
            }
        }

        void Refill(object sender, EventArgs e)
        {
            RemoveAllViews();
            for (var i = 0; adapter != null && i < adapter.Count; i++)
            {
                // Every item gets a new view at once, with convertView always null. Android
                // creates views only for visible rows and passes old ones back for reuse.
                AddView(adapter.GetView(i, null, this));
            }
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GridView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public int ColumnWidth { get; private set; }
        public void SetColumnWidth(int columnWidth) => ColumnWidth = columnWidth;
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        // The choices of a dialog's single-choice list, and the one checked.
        public string[] Items { get; set; }
        public int CheckedItemPosition { get; set; } = -1;
    }
}
