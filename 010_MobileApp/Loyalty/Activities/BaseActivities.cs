using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using MobileApp.Android.Helpers;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace MobileApp.Android.Activities
{
    /// <summary>A screen of the app: counts itself in ActiveActivitiesTracker while started.</summary>
    public class BaseActivity : Activity
    {
        protected override void OnStart() { base.OnStart(); ActiveActivitiesTracker.activityStarted(); }
        protected override void OnStop() { ActiveActivitiesTracker.activityStopped(); base.OnStop(); }
    }

    /// <summary>A screen that starts a flow (log-in, container home): its layout, if it names one, and the state it was created with.</summary>
    public class BaseLaunchActivity : BaseActivity
    {
        protected Bundle savedInstanceState;
        protected virtual int? LayoutResource => null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            this.savedInstanceState = savedInstanceState;
            base.OnCreate(savedInstanceState);
            if (LayoutResource.HasValue) SetContentView(LayoutResource.Value);
        }
    }

    /// <summary>A screen with the toolbar (its Title) and back navigation; its layout holds the toolbar.</summary>
    public abstract class BaseNavigationActivity : AppCompatActivity
    {
        protected abstract int LayoutResource { get; }
        Toolbar toolbar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(LayoutResource);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            if (toolbar != null)
            {
                toolbar.Title = Title;
                SetSupportActionBar(toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        protected override void OnStart() { base.OnStart(); ActiveActivitiesTracker.activityStarted(); }
        protected override void OnStop() { ActiveActivitiesTracker.activityStopped(); base.OnStop(); }

        public void SetToolbarVisibility(ViewStates visibility) { if (toolbar != null) toolbar.Visibility = visibility; }

        public void SetBottomBarVisibility(ViewStates visibility)
        {
            var bar = FindViewById(Resource.Id.tab_layout);
            if (bar != null) bar.Visibility = visibility;
        }

        /// <summary>Back to the app's home screen, closing the screens above it.</summary>
        public void NavigateHome()
        {
            MobileAppHelper.GotoHome(this);
            Finish();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
