/*
 * Shows the password containers from the offline store, filtered by a search box, and returns the
 * chosen entry's credentials to the caller. In normal mode OnCreate reads the autofill transfer
 * data from the intent. In accessibility mode it reads nothing and the field stays null. The list
 * is built at once, and each later edit of the search box schedules a delayed reload through the
 * same filter method on the UI thread. A tap either builds an autofill Dataset and returns it
 * under "fillData", or stores username, password and OTP in AccessibilityHelper.LastCredentials
 * and returns only the accessibility flag. Both paths then finish the activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Service.Autofill;
using Android.Text;
using Android.Views;
using Android.Views.Autofill;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MobileApp.Droid.Accessibility;
using MobileApp.Droid.Autofill.Helper;
using MobileApp.Droid.Autofill.Logging;
using MobileApp.Droid.Autofill.Service;
using MobileApp.Droid.NativeFeatures;
using MobileApp.Logging;
using MobileApp.Utils;
using MobileApp.Utils.Extensions;
using OfflineAccessDataLayer.Database.MtoEntity;
using OfflineAccessDataLayer.Filter;
using OfflineOperationsHolder;
using PsrApi.Data;
using PsrApi.Managers;
using AppUtils.Exceptions;
using AppUtils;
using AppUtils.Extensions;
using Xamarin.Forms.Platform.Android;
using static Android.Views.View;
using AboutResources = MobileApp.Utils.Extensions.TranslateExtension;

namespace MobileApp.Droid.Autofill
{
  [Activity(Label = "PasswordSelectionActivity", WindowSoftInputMode = SoftInput.StateHidden, Theme = "@style/MainTheme", Name = "de.fenrano.MobileApp.Droid.Autofill.PasswordSelectionActivity")]
  public class PasswordSelectionActivity : FormsAppCompatActivity
  {
    /// <summary>
    /// Sort key for containers whose name is blank, so they sort under this text rather than under
    /// an empty or whitespace string.
    /// </summary>
    private readonly string _noPasswordName = "Global.NoPasswordName".Instant();

    private RecyclerView _recyclerView;
    private RecyclerView.LayoutManager _layoutManager;
    private PasswordAdapter _passwordAdapter;
    /// <summary>
    /// The sorted array last passed to the adapter; OnItemClick indexes it by adapter position, so
    /// it must always be the same array given to UpdateItems.
    /// </summary>
    private MtoContainer[] _filteredContainers;
    private TextView _searchTextView;
    /// <summary>
    /// Set only when not in accessibility mode; only the non-accessibility branch of OnItemClick
    /// reads it.
    /// </summary>
    private List<global::Android.OS.IParcelable> _autofillTransferDataList;
    /// <summary>
    /// Static counter shared by all instances; it is pre-incremented on each call, so the first
    /// PendingIntent uses request code 1001, the next 1002, and so on.
    /// </summary>
    private static int _datasetPendingIntentId = 1000;
    public static string EXTRA_TRANSFER_LIST = "dataset_transfer_list";
    private bool _accessibility;

    private LinearLayout _morePasswordsWarningPanel;

    private MtoObjectLibStandard.DelayedThread _filterThread;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // Created before the TextChanged handler is attached, so the first edit already has a thread
      // to trigger.
      _filterThread = new MtoObjectLibStandard.DelayedThread(LoadPasswordsByCurrentFilter);

      Window.AddFlags(WindowManagerFlags.Fullscreen);
      Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);
      SetContentView(Resource.Layout.layout_password_selection_actitity);
      // The key comes from ProfileSelectionActivity, which forwards the same flag.
      _accessibility = Intent.GetBooleanExtra(ProfileSelectionActivity.Accessibility, false);

      if (!_accessibility)
      {
        Bundle bundleObject = Intent.GetBundleExtra("bundleObject");
        // If the "bundleObject" extra is missing, this call is made on null and throws, so
        // non-accessibility callers must supply it.
        var parcelArray = bundleObject.GetParcelableArray(EXTRA_TRANSFER_LIST);
        _autofillTransferDataList = new List<global::Android.OS.IParcelable>(parcelArray);
      }

      _recyclerView = (RecyclerView)FindViewById(Resource.Id.recyclerView);
      _layoutManager = new LinearLayoutManager(this);
      _recyclerView.SetLayoutManager(_layoutManager);

      _morePasswordsWarningPanel = FindViewById<LinearLayout>(Resource.Id.listWarningPanel);

      _searchTextView = (TextView)FindViewById(Resource.Id.passwordSearch);
      _searchTextView.TextChanged += (sender, args) =>
      {
        // The reload is deferred by 1000 ms through the delayed thread rather than run inline per
        // keystroke.
        _filterThread.TriggerInMs(1000);
      };
      _passwordAdapter = new PasswordAdapter(this);
      _passwordAdapter.ItemClick += OnItemClick;

      // Runs before SetAdapter so the adapter already holds the first list; with empty search text
      // this loads up to MaxDataDisplayCount containers.
      ApplyCurrentFilterOnCurrentThread();
      _recyclerView.SetAdapter(_passwordAdapter);

      var _profileSelectionLabelText = FindViewById<TextView>(Resource.Id.ProfileSelectionText);
      _profileSelectionLabelText.Typeface = Android.Graphics.Typeface.CreateFromAsset(Assets, "ChronicaPro-Bold.otf");
      _profileSelectionLabelText.Text = "Autofill.SelectPassword".Instant();

      var exitPasswordSelection = FindViewById<ImageView>(Resource.Id.language_close);
      exitPasswordSelection.Click += (e, f) => Finish();
    }

    private void OnItemClick(object sender, PasswordAdapterClickEventArgs e)
    {
      try
      {
        // Position maps into the same sorted array the adapter displays.
        var selectedContainer = _filteredContainers[e.Position];
        var pwd = "";
        string otpValue = null;

        // Ordering by Position makes "first" below mean the first field in the container's own
        // layout.
        var items = selectedContainer.Items.OrderBy(x => x.Position).ToList();

        // Fallback chain: first non-blank Username item, else first non-blank MtoText item, else
        // an empty string.
        var userItem = items.FirstOrDefault(x => x.ContainerItemType == MtoContainerItemType.Username && !string.IsNullOrWhiteSpace(x.Value));
        //If no explicit Username item is found, try to find a MtoText (generic) field
        if(userItem == null)
        {
          userItem = items.FirstOrDefault(x => x.ContainerItemType == MtoContainerItemType.MtoText && !string.IsNullOrWhiteSpace(x.Value));
        }
        var user = userItem?.Value ?? "";

        if (!_accessibility)
        {
          Dataset.Builder datasetBuilder = new Dataset.Builder();
          // Each parcelable is cast to AutofillTransferData; any other type throws and ends in the
          // catch block below.
          var autofillTransferDataList = _autofillTransferDataList.ConvertAll(o => (AutofillTransferData)o);

          //Datensatzspeicher mit benutzerinformationen
          foreach (AutofillTransferData autofillTransferData in autofillTransferDataList)
          {
            // Only the first field whose hints match user or email gets the username; the break
            // stops at that field.
            if (autofillTransferData.AutofillHints.Any(MetaDataMatcher.IsUserOrEmail))
            {
              var presentation = new RemoteViews(PackageName, Resource.Layout.layout_autofill_entry);
              datasetBuilder.SetValue(autofillTransferData.AutofillId, AutofillValue.ForText(user), presentation);
              break;
            }
          }

          //Datensatzspeicher mit Passwortinformationen
          foreach (var item in selectedContainer.Items)
          {
            if (item.ContainerItemType == MtoContainerItemType.Password)
            {
              pwd =
              OfflineOperationsHolder.OfflineOperations.ContainerOperations.DecryptContainerItem(
                item, "Android Autofill", false);
              foreach (AutofillTransferData autofillTransferData in autofillTransferDataList)
              {
                if (autofillTransferData.AutofillHints.Any(h => h.ContainsIgnoreCase("pass")))
                {
                  var presentation = new RemoteViews(PackageName, Resource.Layout.layout_autofill_entry);
                  datasetBuilder.SetValue(autofillTransferData.AutofillId, AutofillValue.ForText(pwd), presentation);

                  break;
                }
              }
            }
          }

          //Builden des FillResultIntents
          Dataset dataset = datasetBuilder.Build();
          // ProfileSelectionActivity reads the "fillData" extra from this result and wraps it in a
          // FillResponse.
          Intent resultIntent_ = new Intent();
          resultIntent_.PutExtra("fillData", dataset);
          SetResultForActivity(resultIntent_);
        }
        else
        {
          // Unlike the dataset path, only the first Password item is used here.
          foreach (var item in selectedContainer.Items)
          {
            if (item.ContainerItemType == MtoContainerItemType.Password)
            {
              pwd = OfflineOperationsHolder.OfflineOperations.ContainerOperations.DecryptContainerItem(item, "Android Autofill", false);
              break;
            }
          }

          foreach (var item in selectedContainer.Items)
          {
            // Only the first OTP item with a non-empty ValueMemo is used; a blank decrypted secret
            // leaves otpValue null, and a null generator result gives an empty string.
            if (item.ContainerItemType == MtoContainerItemType.OTP && !string.IsNullOrEmpty(item.ValueMemo))
            {
              var otpCode = OfflineOperationsHolder.OfflineOperations.ContainerOperations.DecryptContainerItem(item, "Android Autofill", false);
              if (string.IsNullOrWhiteSpace(otpCode))
                break;

              var result = OneTimePasswordManager.GenerateGoogleAuthenticatorOtp(otpCode);
              otpValue = result?.OneTimePassword ?? "";
              break;
            }
          }

          // In this mode the credentials travel through the static LastCredentials rather than the
          // result intent; Fill is set after the values.
          AccessibilityHelper.LastCredentials.Username = user;
          AccessibilityHelper.LastCredentials.Password = pwd;
          AccessibilityHelper.LastCredentials.OtpValue = otpValue;
          AccessibilityHelper.LastCredentials.Fill = true;

          Intent resultIntent_ = new Intent();
          // Carries the flag so ProfileSelectionActivity skips unwrapping a Dataset.
          resultIntent_.PutExtra(ProfileSelectionActivity.Accessibility, _accessibility);
          SetResultForActivity(resultIntent_);
        }

        Finish();
      }
      catch (Exception exception)
      {
        // Only a failure with the "DecryptContainerItem" error message shows the no-key alert; any
        // other error is only logged. In both cases Finish is skipped and the activity stays open.
        if (exception is MtoException mtoException && mtoException.ErrorMessage == "DecryptContainerItem")
        {
          new MessageAlert().LongAlert("RightNoKey".Instant());
        }

        CrossLoggingService.Current.Error(exception, "AutofillService PasswordSelectionActivity.");
        Logger.Log(exception);
      }
    }

    /// <summary>
    /// Returns an IntentSender that opens ProfileSelectionActivity with no extras; CancelCurrent
    /// plus a fresh request code gives each call its own PendingIntent.
    /// </summary>
    public static IntentSender GetProfileIntentSenderForDataset(Context context
  , string datasetName)
    {
      Intent intent = new Intent(context, typeof(ProfileSelectionActivity));
      PendingIntent pendingIntent = PendingIntent.GetActivity(context
          , ++_datasetPendingIntentId, intent, PendingIntentFlags.CancelCurrent);
      return pendingIntent.IntentSender;
    }

    /// <summary>
    /// Touches views and the adapter, so it must run on the UI thread; it blocks on
    /// GetContainerList through GetResult.
    /// </summary>
    internal void ApplyCurrentFilterOnCurrentThread()
    {
      ShowMorePasswordsWarning(false);

      var searchFilter = GetContentSearchFilterGroup(_searchTextView.Text);
      // The cap is passed as First, so at most this many containers are loaded.
      var maxItems = AppSettings.MaxDataDisplayCount;
      var filter = new ContainerListFilter
      {
        ContainerType = MtoContainerType.Password,
        FilterGroups = { searchFilter },
        First = maxItems,
      };

      _filteredContainers = OfflineOperations.ContainerOperations.GetContainerList(MtoContainerType.Password, filter).GetAwaiter().GetResult().ToArray();
      Logger.Log("PasswordList Loaded Containers: " + _filteredContainers.Length);

      // Reaching the cap means more matches may exist. For example, with a cap of 100 the warning
      // shows when exactly 100 or more are returned.
      if (_filteredContainers.Length >= maxItems)
      {
        ShowMorePasswordsWarning(true);
      }

      // Sorting happens after the cap is applied, so only the loaded containers are ordered by
      // name.
      _filteredContainers = _filteredContainers.OrderBy(x =>
      {
        var name = x.DataName();
        if (string.IsNullOrWhiteSpace(name))
          name = _noPasswordName;
        return name;
      }).ToArray();
      _passwordAdapter.UpdateItems(_filteredContainers);
    }

    private ListFilterGroupContent GetContentSearchFilterGroup(string searchValue)
    {
      if (searchValue == null)
        searchValue = "";

      // Tokens are runs of characters without whitespace or quotes, or quoted phrases. For
      // example, mail "my bank" -old yields mail, "my bank" and -old.
      var regex = new Regex(@"[^\s""]+|""[^""]*""");
      var searchWords = regex.Matches(searchValue);

      var result = new ListFilterGroupContent
      {
        Expanded = true,
        ForceShowRemoveButton = true
      };

      var searchList = new List<ListFilterObjectContent>();
      for (var i = 0; i < searchWords.Count; i++)
      {
        var searchWord = CleanSearch(searchWords[i].Value, out bool? filterActiveMode);

        searchList.Add(new ListFilterObjectContent()
        {
          ForceShowRemoveButton = true,
          Search = searchWord,
          FilterActive = filterActiveMode,
          SearchTags = true
        });
      }

      // With no tokens, one inactive entry is added so the group's search list is never empty.
      if (searchList.Count == 0)
        searchList.Add(new ListFilterObjectContent
        {
          ForceShowRemoveButton = true,
          FilterActive = false
        });

      // AND-linked, so each token's condition applies together with the others.
      result.AndLinkedGroup = true;
      result.SearchList = searchList;

      return result;
    }

    /// <summary>
    /// Strips one leading and one trailing quote, then a leading minus. For example, -old gives
    /// "old" with mode null, and "my bank" gives my bank with mode true. Because quotes go first,
    /// "-x" also ends as x with mode null.
    /// </summary>
    private string CleanSearch(string search, out bool? filterActiveMode)
    {
      if (search.StartsWith("\""))
      {
        search = search.Substring(1);
      }

      if (search.EndsWith("\""))
      {
        search = search.Substring(0, search.Length - 1);
      }

      if (search.StartsWith("-"))
      {
        search = search.Substring(1);
        filterActiveMode = null;
      }
      else
      {
        filterActiveMode = true;
      }

      return search;
    }

    /// <summary>
    /// When the activity has a parent, the result is set on the parent instead of on itself.
    /// </summary>
    private void SetResultForActivity(Intent intent)
    {
      if (Parent == null)
      {
        SetResult(Result.Ok, intent);
      }
      else
      {
        Parent.SetResult(Result.Ok, intent);
      }
    }

    private void LoadPasswordsByCurrentFilter()
    {
      // The delayed callback hands the filter work to the UI thread, since that work updates views
      // and the adapter.
      RunOnUiThread(ApplyCurrentFilterOnCurrentThread);
    }

    private void ShowMorePasswordsWarning(bool show)
    {
      if (_morePasswordsWarningPanel != null)
      {
        // Invisible rather than Gone, so the panel keeps its space in the layout.
        _morePasswordsWarningPanel.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
      }
    }
  }
}
