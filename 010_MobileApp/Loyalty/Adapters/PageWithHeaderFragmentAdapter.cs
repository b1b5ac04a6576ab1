using System.Collections.Generic;
using Android.App;
using MobileApp.Android.Fragments;
using MobileApps.Common.Models;
using FragmentManager = Android.Support.V4.App.FragmentManager;

namespace MobileApp.Android.Activities
{
    /// <summary>A page of the page slider and the fragment that shows it, once made.</summary>
    public class PageItem
    {
        public AppApiPage Page { get; set; }
        public PageDetailWithHeaderFragment Fragment { get; set; }
    }

    /// <summary>The page slider's pages: each a page with its header, titled with the page's title.</summary>
    public class PageWithHeaderFragmentAdapter : global::Android.Support.V4.App.FragmentStatePagerAdapter
    {
        readonly Activity activity;
        public List<PageItem> Pages { get; set; } = new List<PageItem>();

        public PageWithHeaderFragmentAdapter(FragmentManager fm, Activity activity) : base(fm) { this.activity = activity; }

        public override int Count => Pages.Count;

        public override global::Android.Support.V4.App.Fragment GetItem(int position)
            => Pages[position].Fragment = new PageDetailWithHeaderFragment(Resource.Layout.fragment_page_detail_header, Pages[position].Page, null);

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(Pages[position].Page.Title);
    }
}
