// Stand-in for Xamarin.Android.Support.Fragment: fragments hosted in a FragmentActivity, the manager's
// transactions (a fragment's view created and put into its container view on commit), results of activities a
// fragment starts handed back to it, and the fragment pager adapter.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public Android.Views.View View { get; internal set; }
        public Bundle Arguments { get; set; }
        public bool RetainInstance { get; set; }
        public bool IsAdded => Activity != null && Activity.SupportFragmentManager.fragments.Contains(this);
        public bool HasOptionsMenu { get; set; }
        public string Tag { get; internal set; }
        internal int ContainerId;
        public FragmentManager FragmentManager => Activity?.SupportFragmentManager;
        public Android.Content.Res.Resources Resources => Activity.Resources;
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroy() { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => Activity.StartActivityFromFragment(this, intent, requestCode);
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get; }
        public FragmentActivity() { SupportFragmentManager = new FragmentManager(this); }
        readonly Dictionary<int, Fragment> waiting = new Dictionary<int, Fragment>();
        int next = 1;

        /// <summary>As on Android, the fragment's request is told apart by the upper bits of the request code.</summary>
        public void StartActivityFromFragment(Fragment fragment, Intent intent, int requestCode)
        {
            var key = next++;
            waiting[key] = fragment;
            // The upper bits of requestCode are masked off silently; Android's FragmentActivity
            // throws when a fragment's request code uses more than the lower 16 bits.
            StartActivityForResult(intent, (key << 16) | (requestCode & 0xffff));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode >> 16 != 0 && waiting.TryGetValue(requestCode >> 16, out var fragment))
            {
                waiting.Remove(requestCode >> 16);
                fragment.OnActivityResult(requestCode & 0xffff, (int)resultCode, data);
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity activity;
        internal readonly List<Fragment> fragments = new List<Fragment>();
        public FragmentManager(FragmentActivity activity) { this.activity = activity; }
        public IList<Fragment> Fragments => fragments;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => fragments.Find(f => f.Tag == tag);

        internal void Put(int containerId, Fragment fragment, string tag, bool replace)
        {
            var container = activity.FindViewById(containerId) as ViewGroup;
            if (replace)
                foreach (var old in fragments.FindAll(f => f.ContainerId == containerId))
                {
                    fragments.Remove(old);
                    if (old.View != null) (old.View.Parent as ViewGroup)?.RemoveView(old.View);
                    // Replaced fragments get only OnDestroy here; Android also runs OnPause and
                    // OnStop before destroying them.
                    old.OnDestroy();
                }
            fragment.Activity = activity;
            fragment.Tag = tag;
            fragment.ContainerId = containerId;
            fragments.Add(fragment);
            fragment.OnCreate(null);
            fragment.View = fragment.OnCreateView(LayoutInflater.From(activity), container, null);
            if (fragment.View != null && container != null) container.AddView(fragment.View);
            fragment.OnActivityCreated(null);
            fragment.OnStart();
            fragment.OnResume();
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> steps = new List<Action>();
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) { steps.Add(() => manager.Put(containerViewId, fragment, null, true)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { steps.Add(() => manager.Put(containerViewId, fragment, tag, true)); return this; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { steps.Add(() => manager.Put(containerViewId, fragment, tag, false)); return this; }
        /// <summary>
        /// Always returns 0; Android returns a negative number when the transaction was not added
        /// to the back stack.
        /// </summary>
        public int Commit() { manager.activity.RunOnUiThread(() => steps.ForEach(s => s())); return 0; }
        public int CommitAllowingStateLoss() => Commit();
    }

    /// <summary>Pages that are fragments: a page's fragment is made once and its view shown in the pager.</summary>
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager manager;
        readonly Dictionary<int, Fragment> made = new Dictionary<int, Fragment>();
        protected FragmentPagerAdapter(FragmentManager fm) { manager = fm; }
        public abstract Fragment GetItem(int position);
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (!made.TryGetValue(position, out var fragment))
            {
                made[position] = fragment = GetItem(position);
                fragment.Activity = manager.activity;
                manager.fragments.Add(fragment);
                fragment.OnCreate(null);
                fragment.View = fragment.OnCreateView(LayoutInflater.From(manager.activity), container, null);
                fragment.OnActivityCreated(null);
            }
            if (fragment.View != null) { (fragment.View.Parent as ViewGroup)?.RemoveView(fragment.View); container.AddView(fragment.View); }
            return fragment;
        }
    }

    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// Behaves exactly as FragmentPagerAdapter here; Android's version removes off-screen
        /// fragments and restores them from saved state.
        /// </summary>
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
    }
}
