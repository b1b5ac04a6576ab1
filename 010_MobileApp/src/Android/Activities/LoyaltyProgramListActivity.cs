/*
 * Hosts a LoyaltyProgramTileFragment inside frameLayoutMain under the title "Rewards", passing the
 * activity's intent extras on as the fragment's arguments.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MobileApp.Android.Fragments;

namespace MobileApp.Android.Activities
{
    [Activity]
    public class LoyaltyProgramListActivity : BaseNavigationActivity
    {
        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.activityLoyaltyProgramList;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Title = "Rewards";
            base.OnCreate(savedInstanceState);

            LoyaltyProgramTileFragment frag = new LoyaltyProgramTileFragment();
            frag.Arguments = Intent.Extras;
            // Replace removes any fragment already in frameLayoutMain, so running OnCreate again
            // leaves a single tile fragment in the container.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameLayoutMain, frag).Commit();
        }

        protected override void OnStart()
        {
            base.OnStart();
           
        }
    }
}
