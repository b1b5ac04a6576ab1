using System.Collections.Generic;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using MobileApp.Android.Adapters;
using MobileApp.Android.Services;
using MobileApps.Common;
using MobileApps.Common.Models;
using Fragment = Android.Support.V4.App.Fragment;

namespace MobileApp.Android.Fragments
{
    /// <summary>The home screen's tiles: the app's pages (or a container page's children); a tap opens the page.</summary>
    public class HomePageFragment : Fragment
    {
        readonly List<AppApiPage> pages;
        readonly AppApiPage parent;

        public HomePageFragment() { }
        public HomePageFragment(List<AppApiPage> pages, AppApiPage parent) { this.pages = pages; this.parent = parent; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragmentLoyaltyProgramTileStyle, null);
            var adapter = new PageTileViewAdapter(Activity) { Items = pages ?? SharedMobileHelper.API_PAGE_DATA };
            adapter.ItemClick += (sender, e, page, position) => PageService.GotoPage(Activity, page, parent);
            var list = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            list.SetLayoutManager(new LinearLayoutManager(Activity));
            list.SetAdapter(adapter);
            return view;
        }
    }

    /// <summary>The bottom tab bar of the home screen (the home screen hides it; it shows nothing).</summary>
    public class TabFragment : Fragment
    {
    }
}
