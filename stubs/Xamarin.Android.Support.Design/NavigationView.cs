// Stand-in for Xamarin.Android.Support.Design: NavigationView, its menu (the layout's app:menu) and header
// (app:headerLayout); tapping an item raises NavigationItemSelected.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;

namespace Android.Support.Design.Widget
{
    public class NavigationView : Android.Widget.FrameLayout
    {
        Menu menu;
        View header;
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ColorStateList ItemTextColor { get; set; }
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu
        {
            get
            {
                if (menu == null)
                {
                    menu = new Menu();
                    if (LayoutAttributes.TryGetValue("menu", out var res))
                        PackagedResources.InflateMenu(Context, PackagedResources.IdOf("menu", res.Substring(res.IndexOf('/') + 1)), menu);
                }
                return menu;
            }
        }

        /// <summary>
        /// The index is ignored, so any index gives the one header from app:headerLayout; Android
        /// gives null for an index past its headers.
        /// </summary>
        public View GetHeaderView(int index)
        {
            if (header == null && LayoutAttributes.TryGetValue("headerLayout", out var res))
            {
                header = LayoutInflater.From(Context).Inflate(PackagedResources.IdOf("layout", res.Substring(res.IndexOf('/') + 1)), null);
                AddView(header, 0);
            }
            return header;
        }

        /// <summary>The user taps a menu item.</summary>
        public void Select(IMenuItem item) => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }
}
