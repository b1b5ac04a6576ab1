/*
 * Shows the loyalty programs already held in SharedMobileHelper.API_LOYALTY_PROGRAMS_DATA as tiles
 * in a RecyclerView, and opens a detail screen when one is tapped. OnCreateView inflates the
 * layout and builds the adapter, then OnActivityCreated calls FetchData, which gives the shared
 * list to the adapter and binds it to the list view. That order matters because FetchData needs
 * both the adapter and View to exist. A tap sends the chosen program, as JSON, to
 * LoyaltyProgramDetailActivity.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using MobileApp.Android.Activities;
using MobileApp.Android.Adapters;
using static MobileApp.Android.Helpers.MobileAppHelper;
using MobileApp.Android.Helpers;
using MobileApps.Common;
using Newtonsoft.Json;
using static MobileApps.Common.SharedMobileHelper;

using MobileApps.Common.Models;
using static MobileApps.Common.Models.AppApiLoyaltyProgram;
using MobileApp.Android.Services;

namespace MobileApp.Android.Fragments
{
    public class LoyaltyProgramTileFragment : Fragment
    {
        private LoyaltyProgramTileAdapter loyaltyProgramAdapter;
        private AppApiLoyaltyProgram loyaltyProgram = null;

        /// <summary>
        /// RetainInstance keeps this object and its fields across configuration changes such as
        /// rotation.
        /// </summary>
        public LoyaltyProgramTileFragment()
        {
            // retain this fragment
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            base.HasOptionsMenu = true;
            View parent = inflater.Inflate(Resource.Layout.fragmentLoyaltyProgramTileStyle, null);
            ViewGroup layoutHome = parent.FindViewById<ViewGroup>(Resource.Id.layoutHome);
            // The secondary color is applied only when set, and it must be a string that
            // Color.ParseColor accepts, such as "#RRGGBB", or the parse throws.
            if(!String.IsNullOrEmpty(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY))layoutHome.SetBackgroundColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY));

            loyaltyProgramAdapter = new LoyaltyProgramTileAdapter(Activity);
            loyaltyProgramAdapter.ItemClick += LoyaltyProgramAdapterOnItemClick;

            return parent;
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            Bundle args = Arguments;
            FetchData();
        }

        /// <summary>
        /// The extra is keyed "loyaltyProgram" and holds the whole program as JSON, so the detail
        /// activity must deserialize the same type from that key.
        /// </summary>
        private void LoyaltyProgramAdapterOnItemClick(object sender, EventArgs e, AppApiLoyaltyProgram loyaltyProgram, int position)
        {
            var listItemView = (View)sender;
            Intent intent = null;
            intent = new Intent(Context, typeof(LoyaltyProgramDetailActivity));
            intent.PutExtra("loyaltyProgram", JsonConvert.SerializeObject(loyaltyProgram));
            Context.StartActivity(intent);
        }

        public async Task FetchData()
        {
            try
            {
                // Items comes straight from the shared in-memory list. Any exception while binding
                // is logged and shown in the loyalty-programs error dialog.
                loyaltyProgramAdapter.Items = SharedMobileHelper.API_LOYALTY_PROGRAMS_DATA;
                var list = View.FindViewById<RecyclerView>(Resource.Id.recyclerView);
                var llm = new MobileApp.Android.Controls.PreCachingLayoutManager(Context);
                list.SetLayoutManager(llm);
                list.SetAdapter(loyaltyProgramAdapter);
            }
            catch (System.Exception ex)
            {
                Log.Error("FetchData error in LoyaltyProgramTileFragment", ex.ToString(), false);
                ErrorDialog(Activity, AlertMessage.MSG_ERROR_LOADING_LOYALTY_PROGRAMS);
            }
        }
        
    }
}
