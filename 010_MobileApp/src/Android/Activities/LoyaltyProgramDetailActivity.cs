/*
 * Shows one loyalty program's details by hosting a LoyaltyProgramFragment built from the program,
 * which arrives as JSON in the "loyaltyProgram" intent extra. The program is deserialized and the
 * title set before base.OnCreate. FetchData then places the fragment into frameLayoutMain, passing
 * the activity's extras on as the fragment's arguments.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using MobileApp.Android.Fragments;
using MobileApp.Android.Helpers;
using MobileApps.Common;
using MobileApps.Common.Models;
using static MobileApps.Common.SharedMobileHelper;
using Newtonsoft.Json;

namespace MobileApp.Android.Activities
{
    [Activity(Label = "Detail", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenLayout | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LoyaltyProgramDetailActivity : BaseNavigationActivity
    {
        /// <summary>
        /// Deserialized from the launching intent and handed to the fragment's constructor.
        /// </summary>
        private AppApiLoyaltyProgram loyaltyProgram;

        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.activityLoyaltyProgramDetail;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Intent.Extras must exist, or this line throws before any layout is set up.
            loyaltyProgram = JsonConvert.DeserializeObject<AppApiLoyaltyProgram>(Intent.Extras.GetString("loyaltyProgram"));
            Title = "Rewards";
            base.OnCreate(savedInstanceState);
            FetchData();
        }

        /// <summary>
        /// Swaps whatever is in frameLayoutMain for a new LoyaltyProgramFragment. Any exception
        /// while building or committing it is logged, and a generic error dialog is shown.
        /// </summary>
        public async Task FetchData()
        {
            try
            {
                LoyaltyProgramFragment frag = new LoyaltyProgramFragment(loyaltyProgram);
                // The fragment receives the full intent extras as well as the deserialized
                // program.
                frag.Arguments = Intent.Extras;

                SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frameLayoutMain, frag).Commit();
            }
            catch (Exception ex)
            {

                Log.Error("FetchData error in LoyaltyProgramDetailActivity", ex.ToString());
                MobileApp.Android.Helpers.MobileAppHelper.ErrorDialog(this, AlertMessage.GenericError);
            }
        }

        

    }
}
