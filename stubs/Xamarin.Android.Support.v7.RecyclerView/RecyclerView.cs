// Stand-in for Xamarin.Android.Support.v7.RecyclerView: the adapter's items are created and bound into child views
// when the adapter is set or its data changes (no scrolling or recycling: every item is a child).
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        Adapter adapter;
        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LayoutManager GetLayoutManager() => layoutManager;
        LayoutManager layoutManager;
        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;
        public Adapter GetAdapter() => adapter;
        public void SetAdapter(Adapter value) { adapter = value; if (adapter != null) adapter.owner = this; Fill(); }
        internal void Fill()
        {
            // Old item views are dropped without OnViewDetachedFromWindow, which Android calls,
            // and every item gets a new holder rather than a recycled one.
            RemoveAllViews();
            for (var i = 0; adapter != null && i < adapter.ItemCount; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                holder.position = i;
                adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
                adapter.OnViewAttachedToWindow(holder);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView owner;
            public abstract int ItemCount { get; }
            public virtual int GetItemViewType(int position) => 0;
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public void NotifyDataSetChanged() => owner?.Fill();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int position;
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int Position => position;
            public int AdapterPosition => position;
            public int LayoutPosition => position;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
        /// <summary>
        /// Orientation and reverseLayout are ignored.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { }
        public virtual int GetExtraLayoutSpace(RecyclerView.State state) => 0;
    }
}

namespace Android.Support.V7.Widget
{
    public partial class RecyclerView
    {
        public class State : Java.Lang.Object { }
    }
}
