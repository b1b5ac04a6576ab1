/*
 * Lets the user pick a database profile and starts AuthActivity for it, relaying the autofill
 * transfer data and the accessibility flag. Static helpers build the launching intent and a
 * PendingIntent IntentSender for it. With singleProfile set, auth starts at once for the first
 * profile. When AuthActivity's result comes back as Ok under PROFILE_ACTIVITY_RESULT_REQUEST, the
 * normal path wraps the returned "fillData" Dataset in a FillResponse set as the authentication
 * result, and the activity finishes in either mode.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Service.Autofill;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MobileApp.Utils;
using MobileApp.Utils.Extensions;
using Xamarin.Forms.Platform.Android;
using AboutResources = MobileApp.Utils.Extensions.TranslateExtension;

namespace MobileApp.Droid.Autofill
{

  [Activity(Label = "ProfileSelectionActivity", Theme = "@style/MainTheme", Name = "de.fenrano.MobileApp.Droid.Autofill.ProfileSelectionActivity")]
  public class ProfileSelectionActivity : FormsAppCompatActivity
  {
    private RecyclerView _recyclerView;
    private RecyclerView.LayoutManager _layoutManager;
    private ProfileAdapter _profileAdapter;
    /// <summary>
    /// Pre-incremented per IntentSender, so request codes start at 1 and differ per call.
    /// </summary>
    private static int DatasetPendingIntentId = 0;
    private List<global::Android.OS.IParcelable> autofillTransferDataList;
    private bool _accessibility = false;
    public static string EXTRA_TRANSFER_LIST = "dataset_transfer_list";
    /// <summary>
    /// Intent extra keys; Accessibility is also read by PasswordSelectionActivity.
    /// </summary>
    public static string SingleProfile = "singleProfile";
    public static string Accessibility = "accessibility";

    public static int PROFILE_ACTIVITY_RESULT_REQUEST = 10;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      _accessibility = Intent.GetBooleanExtra(Accessibility, false);

      if (!_accessibility)
      {
        Bundle bundleObject = Intent.GetBundleExtra("bundleObject");
        var parcelArray = bundleObject.GetParcelableArray(EXTRA_TRANSFER_LIST);
        autofillTransferDataList = new List<global::Android.OS.IParcelable>(parcelArray);
      }

      // Starts auth for profile index 0 at once, but the rest of OnCreate still runs and builds
      // the list; an empty DatabaseProfiles throws here.
      if (Intent.GetBooleanExtra(SingleProfile, false))
      {
        var profileId = AppSettings.DatabaseProfiles[0].ProfileId.ToString();
        StartAuthIntent(profileId);
      }
      Window.AddFlags(WindowManagerFlags.Fullscreen);
      Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);
      SetContentView(Resource.Layout.profile_selection);
      _recyclerView = (RecyclerView)FindViewById(Resource.Id.profileList);
      _layoutManager = new LinearLayoutManager(this);

      _recyclerView.SetLayoutManager(_layoutManager);

      _profileAdapter = new ProfileAdapter(AppSettings.DatabaseProfiles.ToArray(), this);
      _profileAdapter.ItemClick += OnItemClick;

      _recyclerView.SetAdapter(_profileAdapter);
      
      var _profileSelectionLabelText = FindViewById<TextView>(Resource.Id.ProfileSelectionText);
      _profileSelectionLabelText.Typeface = Typeface.CreateFromAsset(Assets, "ChronicaPro-Bold.otf");
      _profileSelectionLabelText.Text = "Autofill.ProfileSelection.Title".Instant(); 
      var exitPasswordSelection = FindViewById<ImageView>(Resource.Id.language_close);

      exitPasswordSelection.Click += (e, f) => Finish();


    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
      base.OnActivityResult(requestCode, resultCode, data);
      // Results with another request code, or without Ok, leave this activity open.
      if (requestCode == PROFILE_ACTIVITY_RESULT_REQUEST)
      {
        if (resultCode == Result.Ok)
        {

          // Accessibility results carry no dataset, because their credentials were stored in
          // AccessibilityHelper.LastCredentials.
          if (!data.GetBooleanExtra(Accessibility, false))
          {
            var dataset = (Dataset)data.GetParcelableExtra("fillData");
            using (var fillResponse = new FillResponse.Builder())
            {
              fillResponse.AddDataset(dataset);
              Intent replyIntent = new Intent();
              // The Android autofill framework reads the FillResponse from this
              // ExtraAuthenticationResult key when this activity served as authentication.
              replyIntent.PutExtra(global::Android.Views.Autofill.AutofillManager.ExtraAuthenticationResult, fillResponse.Build());
              SetResultForActivity(replyIntent);
            }
          }

          Finish();
        }
      }
    }

    public static IntentSender GetProfileIntentSenderForDataset(Context context, List<global::Android.OS.IParcelable> transferDataList, bool singleProfile = false, bool accessibility = false)
    {
      return PendingIntent.GetActivity(context
       , ++DatasetPendingIntentId, GetProfileIntentForDataset(context, transferDataList, singleProfile, accessibility), PendingIntentFlags.CancelCurrent)
       .IntentSender;
    }

    /// <summary>
    /// The bundle is added only for a non-null list; OnCreate needs it whenever accessibility is
    /// false.
    /// </summary>
    public static Intent GetProfileIntentForDataset(Context context, List<global::Android.OS.IParcelable> transferDataList, bool singleProfile = false, bool accessibility = false)
    {
      Intent intent = new Intent(context, typeof(ProfileSelectionActivity));

      if (transferDataList != null)
      {
        Bundle bundle = new Bundle();
        bundle.PutParcelableArray(EXTRA_TRANSFER_LIST, transferDataList.ToArray());
        intent.PutExtra("bundleObject", bundle);
      }

      intent.PutExtra("singleProfile", singleProfile);
      intent.PutExtra(Accessibility, accessibility);
      return intent;
    }

    private void SetResultForActivity(Intent replyIntent)
    {
      if (Parent == null)
      {
        SetResult(Result.Ok, replyIntent);
      }
      else
      {
        Parent.SetResult(Result.Ok, replyIntent);
      }
    }

    void OnItemClick(object sender, ProfileAdapterClickEventArgs e)
    {
      // Position indexes DatabaseProfiles, the same list handed to the adapter.
      var profileId = AppSettings.DatabaseProfiles[e.Position].ProfileId.ToString();
      StartAuthIntent(profileId);
    }

    private void StartAuthIntent(string profileId)
    {
      Intent intent = new Intent(this, typeof(AuthActivity));
      if (!_accessibility)
      { 
        Bundle bundle = new Bundle();
        // autofillTransferDataList is set in OnCreate whenever this branch runs, since both depend
        // on the same flag.
        bundle.PutParcelableArray(EXTRA_TRANSFER_LIST, autofillTransferDataList.ToArray());
        intent.PutExtra("bundleObject", bundle);
      }
      intent.PutExtra("entrySelected", false);
      intent.PutExtra(Accessibility, _accessibility);
      intent.PutExtra(AuthActivity.EXTRA_PROFILE_ID, profileId).SetType("text/plain");
      // The request code routes AuthActivity's result back into OnActivityResult.
      StartActivityForResult(intent, PROFILE_ACTIVITY_RESULT_REQUEST);
    }
  }

}
