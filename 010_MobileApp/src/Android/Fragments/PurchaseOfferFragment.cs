/*
 * Shows one offer's details and runs its purchase form as a retained Android fragment.
 * OnCreateView restores the offer from the fragment arguments when needed, fills in the header
 * media, title, HTML description and price, and wires up the buttons. The buy button validates the
 * form, asks for confirmation, and calls the purchase API. On success it may first log the new
 * member in, then shows a success dialog and switches to the purchase-complete panel. Three
 * helpers each move the shared form view into one state: logged in, logged out or purchase
 * complete. OnConfigurationChanged resizes the header video when the screen rotates.
 */
using System;
using Android.Support.V4.App;
using Android.Views;
using Android.OS;
using Android.Widget;
using static MobileApp.Android.Helpers.MobileAppHelper;
using static MobileApps.Common.SharedMobileHelper;
using MobileApp.Android.Services;
using Android.Webkit;
using Android.Graphics;
using System.Linq;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Android.Content.Res;
using MobileApp.Android.Helpers;
using MobileApp.Android.Activities;
using Android.Net;
using Android.Media;
using Android.Util;
using MobileApps.Common;
using MobileApps.Common.Models;
using Newtonsoft.Json;

namespace MobileApp.Android.Fragments
{
    /// <summary>
    /// The offer and page travel as JSON strings in the arguments bundle, and all UI state lives in
    /// the view inflated by OnCreateView.
    /// </summary>
    public class PurchaseOfferFragment : Fragment
    {
        private LayoutInflater inflater;
        private AppApiPage originalPage;
        private AppApiOffer offer;

        public PurchaseOfferFragment()
        {
            // The framework uses this constructor when it recreates the fragment. In that case
            // both fields are null until OnCreateView reads them back from Arguments.
            RetainInstance = true;
        }

        public PurchaseOfferFragment(AppApiPage originalPage, AppApiOffer offer)
        {
            this.originalPage = originalPage;
            this.offer = offer;
            // The fragment is kept across configuration changes, so the offer and page passed here
            // stay set after rotation. They are also kept in the arguments so a recreated fragment
            // can restore them.
            RetainInstance = true;

            Bundle args = new Bundle();
            // A Bundle holds strings but not these model objects, so both are stored as JSON.
            // OnCreateView deserialises them under the same keys.
            args.PutString("originalPage", JsonConvert.SerializeObject(originalPage));
            args.PutString("offer", JsonConvert.SerializeObject(offer));
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            // Reaching here with a null offer means the fragment was built by the parameterless
            // constructor, so the offer and page are rebuilt from the JSON arguments. If there are
            // no arguments, offer stays null and the reads below fail.
            if (offer == null && Arguments != null && Arguments.ContainsKey("offer"))
            {
                originalPage = JsonConvert.DeserializeObject<AppApiPage>(Arguments.GetString("originalPage"));
                offer = JsonConvert.DeserializeObject<AppApiOffer>(Arguments.GetString("offer"));
            }
            
            var v = base.OnCreateView(inflater, container, savedInstanceState);
            
            // The layout is inflated with no parent, so the LayoutParams from the layout file's
            // root are not applied.
            var view = inflater.Inflate(Resource.Layout.PurchaseOfferActivityLayout, null);

            // Header choice works as follows. A header URL flagged as video goes to the VideoView.
            // A plain header URL goes to the image view. Without a header URL, the tile image goes
            // to the image view. With neither URL, this method makes no header view visible.
            if (!string.IsNullOrEmpty(offer.HeaderImageUrl))
            {
                if(offer.IsHeaderVideo)
                {
                    var headerImageViewForHeaderVideo = view.FindViewById<VideoView>(Resource.Id.headerImageViewForVideo);
                    headerImageViewForHeaderVideo.Visibility = ViewStates.Visible;
                    var videoUri = global::Android.Net.Uri.Parse(offer.HeaderImageUrl);
                    headerImageViewForHeaderVideo.SetVideoURI(videoUri);
                    headerImageViewForHeaderVideo.Start();
                    // The error handler is attached after Start, and it only writes the
                    // MediaPlayer error code to debug output.
                    headerImageViewForHeaderVideo.Error += (object sender, MediaPlayer.ErrorEventArgs args)=> {

                        System.Diagnostics.Debug.WriteLine(args.What.ToString());
                    };
                }
                else
                {
                    var headerImageView = view.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.headerImageView);
                    headerImageView.Visibility = ViewStates.Visible;
                    CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, headerImageView, offer.HeaderImageUrl, true);
                }
            }
            else if (!string.IsNullOrEmpty(offer.TileImageUrl))
            {
                var headerImageView = view.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.headerImageView);
                headerImageView.Visibility = ViewStates.Visible;
                CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, headerImageView, offer.TileImageUrl, true);
            }

            var titleLabel = view.FindViewById<TextView>(Resource.Id.title_label);
            // When the description HTML has its own h1 heading, the native title label is hidden.
            // The h1 rule in the injected CSS then styles that heading as the title, in upper case
            // and the secondary brand colour.
            if (string.IsNullOrEmpty(offer.Description) || !offer.Description.Contains("<h1>"))
            {
                titleLabel.Text = offer.Title?.ToUpper();
                titleLabel.SetTypeFace(Context, FontType.OPEN_SANS_LIGHT);
                titleLabel.SetTextColor(Color.ParseColor(CUSTOM_BACKGROUND_COLOR));
            }
            else
                titleLabel.Visibility = ViewStates.Gone;

            var description = view.FindViewById<WebView>(Resource.Id.description);
            description.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
            description.Settings.CacheMode = CacheModes.NoCache;
            description.SetBackgroundColor(Color.Transparent);
            string desc = offer.Description;
            // An empty description is replaced by a centred italic placeholder, so the page is
            // never blank.
            if (string.IsNullOrEmpty(desc)) desc = "<div style=\"text-align:center;font-style:italic;\">No content.</div>";
            // The description is wrapped in a full HTML document whose inline CSS grey-colours
            // body text. It draws list bullets as small round dots in the brand colour and styles
            // links and a.button elements in that same colour.
            desc = "<html><style type=\"text/css\">html,body{color:#888888;margin-top:0;margin-bottom:0;}a:link,a:visited{color:" + CUSTOM_BACKGROUND_COLOR + ";}ul{list-style:none;padding:0;margin:0;}li{padding-left:42px;text-indent:-20px;margin-bottom:8px;}li:before{content: \"\";margin-right:10px;display:inline-block;width:10px;height:10px;background-color:" + CUSTOM_BACKGROUND_COLOR + ";border-radius:50%;}h1{text-transform:uppercase;font-size:18px;font-weight:normal;text-align:center;color:" + CUSTOM_BACKGROUND_COLOR_SECONDARY + ";}a.button{background-color:" + CUSTOM_BACKGROUND_COLOR + ";color:#ffffff;text-decoration:none;border:outset 3px;font-weight:bold;padding:8px 16px;}a.button:active{border: inset 3px;}</style><body>" + desc + "</body></html>";	
            // A null base URL means relative links and images in the description have no origin to
            // resolve against.
            description.LoadDataWithBaseURL(null, desc, "text/html", "utf-8", null);

            var quantityLabel = view.FindViewById<TextView>(Resource.Id.quantity_label);
            quantityLabel.SetTextColor(Color.ParseColor(CUSTOM_BACKGROUND_COLOR));

            var costLabel = view.FindViewById<TextView>(Resource.Id.cost_label);
            costLabel.SetTextColor(Color.ParseColor(CUSTOM_BACKGROUND_COLOR));

            var detailsLabel = view.FindViewById<TextView>(Resource.Id.yourDetailsLabel);
            detailsLabel.SetTextColor(Color.ParseColor(CUSTOM_BACKGROUND_COLOR));

            var qtyEntry = view.FindViewById<EditText>(Resource.Id.qty_entry);
            qtyEntry.SetTextColor(Color.ParseColor(CUSTOM_BACKGROUND_COLOR));

            var titleTextView = view.FindViewById<TextView>(Resource.Id.titleTextView);
            titleTextView.Text = offer.Title;

            var costTextView = view.FindViewById<TextView>(Resource.Id.costTextView);
            // The "C" format uses the current culture. For example, 12.5 becomes "£12.50" under an
            // en-GB culture.
            costTextView.Text = offer.Cost.ToString("C");

            var scrollView = view.FindViewById<LinearLayout>(Resource.Id.purchaseOfferScrollView);
            // BeforeDescendants lets the layout itself take focus ahead of its text fields, so no
            // entry field is given focus first.
            scrollView.DescendantFocusability = DescendantFocusability.BeforeDescendants;

            var salutationRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.salutation_entry);

            var firstNameEntry = view.FindViewById<EditText>(Resource.Id.firstname_entry);
            var lastNameEntry = view.FindViewById<EditText>(Resource.Id.lastname_entry);
            var phoneNumberEntry = view.FindViewById<EditText>(Resource.Id.phonenumber_entry);
            var postcodeEntry = view.FindViewById<EditText>(Resource.Id.postcode_entry);

            var emailAddressEntry = view.FindViewById<EditText>(Resource.Id.emailaddress_entry);
            var passwordEntry = view.FindViewById<EditText>(Resource.Id.password_entry);
            var confirmPasswordEntry = view.FindViewById<EditText>(Resource.Id.confirm_password_entry);

            var nextButton = view.FindViewById<ImageButton>(Resource.Id.button_next);
            nextButton.Click += (object sender, EventArgs args) =>
            {
                // A null result from the radio helper counts as "no salutation chosen" and is
                // caught by the check below.
                var salutation = (Salutation?)GetSelectedRadioButtonIndex(salutationRadioGroup);
                var firstName = firstNameEntry.Text.Trim();
                var lastName = lastNameEntry.Text.Trim();
                var phoneNumber = phoneNumberEntry.Text.Trim();
                var postcode = postcodeEntry.Text.Trim();

                var newEmailAddress = emailAddressEntry.Text.Trim();
                var newPassword = passwordEntry.Text.Trim();
                var newConfirmPassword = confirmPasswordEntry.Text.Trim();

                // The quantity text is parsed before any validation.
                var quantity = Convert.ToInt32(qtyEntry.Text);

                var hasError = false;
                // Email and password are only checked for guests, because logged-in members have
                // their signup fields hidden. Each of the two validation chains stops at its first
                // failing field.
                if (!APP_SETTINGS.IsLoggedIn)
				{
                    if (string.IsNullOrEmpty(newEmailAddress) || !RegexHelper.EmailAddress.IsMatch(newEmailAddress))
                    {
                        hasError = true;
                        AlertDialog(this.Activity, "Error", "Please enter a valid email address.", AlertType.ERROR);
                    }
                    else if (string.IsNullOrEmpty(newPassword) || !RegexHelper.StrongPassword.IsMatch(newPassword))
                    {
                        hasError = true;
                        AlertDialog(this.Activity, "Error", "Please enter a new password (More than 6 characters with numbers, symbols or at least one uppercase letter).", AlertType.ERROR);
                    }
                    else if (newPassword != newConfirmPassword)
                    {
                        hasError = true;
                        AlertDialog(this.Activity, "Error", "Your passwords do not match.", AlertType.ERROR);
                    }
				}
                if (salutation == null)
                {
                    hasError = true;
                    AlertDialog(this.Activity, "Error", "Please select Mr/Mrs/Miss/Ms.", AlertType.ERROR);
                }
                else if (string.IsNullOrEmpty(firstName))
                {
                    hasError = true;
                    AlertDialog(this.Activity, "Error", "Please enter a first name.", AlertType.ERROR);
                }
                else if (string.IsNullOrEmpty(lastName))
                {
                    hasError = true;
                    AlertDialog(this.Activity, "Error", "Please enter a last name.", AlertType.ERROR);
                }
                else if (string.IsNullOrEmpty(phoneNumber))
                {
                    hasError = true;
                    AlertDialog(this.Activity, "Error", "Please enter a phone number.", AlertType.ERROR);
                }
                if (!hasError)
                {
                    // A guest's typed email is used. When that field is empty, as it is for a
                    // logged-in member, the stored username is used.
                    var emailAddress = !string.IsNullOrEmpty(newEmailAddress) ? newEmailAddress : APP_SETTINGS.Username;

                    // Builds the human-readable item phrase. Quantity 1 with title "Ticket" gives
                    // "a Ticket". Quantity 3 gives "3 x Tickets". A title already ending in "s",
                    // such as "Passes", is not given a second s: "2 x Passes".
                    var boughtOffer = string.Format("{0}",
                        (
                            (quantity > 1 ? quantity + " x " + offer.Title : "a " + offer.Title) +
                            ((quantity == 1 || offer.Title.EndsWith("s")) ? "" : "s")
                        )
                    );
                    
                    // The async lambda runs only when the user taps "Buy Now". The null argument
                    // is passed in the slot after it, and "Cancel" only closes the dialog.
                    MobileAppHelper.ConfirmDialog(
                        Activity,
                        "Confirm Purchase",
                        string.Format("You are about to buy {0}.\n\n", boughtOffer) +
                            "Your receipt will be sent to " + emailAddress + ". Are you sure?",
                        async () =>
                        {
                            ShowLoading(this.Activity, true);
                            // The request always carries the typed password. For a logged-in
                            // member that is whatever is in the hidden password field.
                            var response = await ApiHelper.AppApiService.PurchaseOffer(new PurchaseOfferApiRequest(offer.UniqueID, quantity, salutation.Value, firstName, lastName, phoneNumber, postcode, emailAddress, newPassword));
                            if (response != null && response.Success)
                            {
                                // Wrapped in an Action so the same completion can run at once for
                                // members, or after the login that follows a guest's purchase. A
                                // server-supplied success text takes precedence over the generic
                                // thank-you line.
                                Action purchaseComplete = () => {
                                    ShowLoading(this.Activity, false);
                                    var boughtText = string.Format("{0}\n\n",
                                        response.PurchaseSuccessText
                                            ?? string.Format("Thank you! You have bought {0}.", boughtOffer)
                                    ) + string.Format("A receipt has been emailed to you at {0}.", APP_SETTINGS.Username);
                                    // The member's details are saved to settings and the complete
                                    // panel is shown only when this success dialog is dismissed.
                                    MobileAppHelper.AlertDialog(this.Activity, "Success", boughtText, AlertType.SUCCESS, () =>
                                    {
                                        APP_SETTINGS.MemberSalutation = salutation.Value;
                                        APP_SETTINGS.MemberFirstName = firstName;
                                        APP_SETTINGS.MemberLastName = lastName;
                                        APP_SETTINGS.MemberPhoneNumber = phoneNumber;
                                        APP_SETTINGS.MemberPostcode = postcode;
                                        setPurchaseCompleteData(view, boughtText);
                                    });

                                };
                                if (APP_SETTINGS.IsLoggedIn)
                                    purchaseComplete();
                                else
                                    PerformMemberLogin(this.Activity, APPLICATION_KEY, newEmailAddress, newPassword, false, _ => { purchaseComplete(); });
                            }
                            else if (response == null || response.Errors.Any())
                            {
                                ShowLoading(this.Activity, false);
                                // EMAIL_TAKEN gets its own message pointing the user to log in.
                                // Any other error, or a null response, gets the generic "not
                                // charged" message.
                                if (response != null && response.Errors.Any(x => x == ErrorCode.EMAIL_TAKEN))
                                {
                                    AlertDialog(this.Activity, "Account exists", "An account with this email address already exists. Try logging in instead.", AlertType.ERROR);
                                }
                                else
                                {
                                    AlertDialog(this.Activity, "Purchase error", "An error occured while processing this purchase. You have not been charged.\n\nPlease try again.", AlertType.ERROR);
                                }
                            }
                        },
                        null,
                        "Buy Now", "Cancel", AlertType.OK_CANCEL);
                }
            };

            var loginButton = view.FindViewById<Button>(Resource.Id.button_login);
            loginButton.Click += (object sender, EventArgs args) => {
                // The form switches to the logged-in state only when the login response reports
                // success. A failed or cancelled login leaves it as it is.
                ShowLoginDialog(Activity, (MobileApps.Common.Models.Response.LoginAppApiResponse loginResponse) =>
                {
                    if (loginResponse != null && loginResponse.Success)
                        setLoggedInData(view);
                });
            };

            var logoutButton = view.FindViewById<Button>(Resource.Id.button_logout);
            logoutButton.Click += (object sender, EventArgs args) => {
                setLoggedOutData(view);
            };

            var cancelButton = view.FindViewById<Button>(Resource.Id.cancelButton);
            cancelButton.Click += (object sender, EventArgs args) => {
                Activity.Finish();
            };

            var completeButton = view.FindViewById<Button>(Resource.Id.completeButton);
            completeButton.Click += (object sender, EventArgs args) => {
                // Looks up the stored redeem page by its type code string and navigates to it from
                // the host activity.
                var redeemPage = GetAppPageFromStore(GetPageTypeCodeString(PageTypeCode.REDEEM));
                PageService.GotoPage(Activity, redeemPage);
            };

            // Guests see the layout's initial state. Members get the signup frame hidden and their
            // saved details filled in.
            if (APP_SETTINGS.IsLoggedIn)
            {
                setLoggedInData(view);
            } 
            return view;
        }

        /// <summary>
        /// Moves the form to the guest state. It clears every entry and resets the salutation to
        /// the first option. It hides the logged-in frame, shows the signup frame, and re-anchors
        /// signupNowFrame below the signup frame. Only after that does it log the member out and
        /// confirm with a dialog.
        /// </summary>
        void setLoggedOutData(View view)
        {
            var salutationRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.salutation_entry);
            var firstNameEntry = view.FindViewById<EditText>(Resource.Id.firstname_entry);
            var lastNameEntry = view.FindViewById<EditText>(Resource.Id.lastname_entry);
            var phoneNumberEntry = view.FindViewById<EditText>(Resource.Id.phonenumber_entry);
            var postcodeEntry = view.FindViewById<EditText>(Resource.Id.postcode_entry);

            var emailAddressEntry = view.FindViewById<EditText>(Resource.Id.emailaddress_entry);
            var passwordEntry = view.FindViewById<EditText>(Resource.Id.password_entry);
            var confirmPasswordEntry = view.FindViewById<EditText>(Resource.Id.confirm_password_entry);

            SelectRadioButtonIndex(salutationRadioGroup, 0);
            firstNameEntry.Text = null;
            lastNameEntry.Text = null;
            phoneNumberEntry.Text = null;
            postcodeEntry.Text = null;
            emailAddressEntry.Text = null;
            passwordEntry.Text = null;
            confirmPasswordEntry.Text = null;



            var loggedInframe = view.FindViewById<View>(Resource.Id.loggedInFrame);
            loggedInframe.Visibility = ViewStates.Gone;

            var signupFrame = view.FindViewById<View>(Resource.Id.signupFrame);
            signupFrame.Visibility = ViewStates.Visible;

            var signupNowFrame = view.FindViewById<View>(Resource.Id.signupNowFrame);
            signupNowFrame.Visibility = ViewStates.Visible;

            // New RelativeLayout params replace the old ones entirely, so the signupNowFrame has
            // to be anchored again each time the state changes.
            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.Below, Resource.Id.signupFrame);

            signupNowFrame.LayoutParameters = layoutParams;

            
            LogoutMember(Activity);
            AlertDialog(Activity, "Logged out", "You are now logged out.", AlertType.INFO);
        }

        /// <summary>
        /// Moves the form to the member state. It shows the logged-in frame with the member's first
        /// name in upper case, hides the signup fields, and anchors signupNowFrame under the
        /// logged-in frame. It then fills the salutation and contact fields from saved settings.
        /// </summary>
        void setLoggedInData(View view)
        {
            var firstNameEntry = view.FindViewById<EditText>(Resource.Id.firstname_entry);
            var lastNameEntry = view.FindViewById<EditText>(Resource.Id.lastname_entry);
            var phoneNumberEntry = view.FindViewById<EditText>(Resource.Id.phonenumber_entry);
            var postcodeEntry = view.FindViewById<EditText>(Resource.Id.postcode_entry);
            var loggedInframe = view.FindViewById<View>(Resource.Id.loggedInFrame);
            loggedInframe.Visibility = ViewStates.Visible;
            var loggedInLabel = view.FindViewById<TextView>(Resource.Id.loggedInLabel);
            loggedInLabel.SetTextColor(Color.ParseColor(CUSTOM_BACKGROUND_COLOR));
            
            loggedInLabel.Text = string.Format("Logged in as: {0}", APP_SETTINGS.MemberFirstName).ToUpper();

            var signupFrame = view.FindViewById<View>(Resource.Id.signupFrame);
            signupFrame.Visibility = ViewStates.Gone;

            var signupNowFrame = view.FindViewById<View>(Resource.Id.signupNowFrame);
            signupNowFrame.Visibility = ViewStates.Visible;

            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.Below, Resource.Id.loggedInFrame);

            signupNowFrame.LayoutParameters = layoutParams;
            var salutationRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.salutation_entry);
            // The stored salutation enum is cast back to an int index. This relies on the radio
            // buttons being in the same order as the enum values, as the cast at 149 also does.
            SelectRadioButtonIndex(salutationRadioGroup, (int)APP_SETTINGS.MemberSalutation); 
            firstNameEntry.Text = APP_SETTINGS.MemberFirstName;
            lastNameEntry.Text = APP_SETTINGS.MemberLastName;
            phoneNumberEntry.Text = APP_SETTINGS.MemberPhoneNumber;
            postcodeEntry.Text = APP_SETTINGS.MemberPostcode;
        }

		/// <summary>
		/// Replaces the form with the purchase-complete panel that shows the bought text. "Keep
		/// shopping" reverses those visibility changes and reapplies the logged-in state. By that
		/// point the buyer is a member, either already or through the login after the purchase.
		/// </summary>
		void setPurchaseCompleteData(View view, string boughtText)
		{
			var quantityFrame = view.FindViewById<View>(Resource.Id.quantityFrame);
			quantityFrame.Visibility = ViewStates.Gone;

			var loggedInframe = view.FindViewById<View>(Resource.Id.loggedInFrame);
			loggedInframe.Visibility = ViewStates.Gone;

			var signupFrame = view.FindViewById<View>(Resource.Id.signupFrame);
			signupFrame.Visibility = ViewStates.Gone;

			var signupNowFrame = view.FindViewById<View>(Resource.Id.signupNowFrame);
			signupNowFrame.Visibility = ViewStates.Gone;

            var buyButton = view.FindViewById<View>(Resource.Id.button_next);
            buyButton.Visibility = ViewStates.Gone;

            var purchaseCompleteFrame = view.FindViewById<View>(Resource.Id.purchaseCompleteFrame);
            purchaseCompleteFrame.Visibility = ViewStates.Visible;

            var boughtLabel = view.FindViewById<TextView>(Resource.Id.boughtLabel);
            boughtLabel.Text = boughtText;

            var keepShoppingButton = view.FindViewById<Button>(Resource.Id.keepShoppingButton);
            // A new Click handler is added each time this method runs on the same view.
            keepShoppingButton.Click += (object sender, EventArgs args) =>
            {
                purchaseCompleteFrame.Visibility = ViewStates.Gone;
                quantityFrame.Visibility = ViewStates.Visible;
                buyButton.Visibility = ViewStates.Visible;
                setLoggedInData(view);
            };
		}

        /// <summary>
        /// Runs on rotation instead of recreating the fragment. It casts the host to
        /// BaseNavigationActivity and the video view's params to LinearLayout params, so both must
        /// hold for this code to work.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            var activity = (BaseNavigationActivity)Activity;
            // Checks the orientation of the screen
            var headerImageViewForHeaderVideo = View.FindViewById<VideoView>(Resource.Id.headerImageViewForVideo);
            if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                // Landscape hides the toolbar and sizes the video view to the display's pixel size
                // plus 30 px each way. For example, a 1920x1080 display gives 1950x1110.
                activity.SetToolbarVisibility(ViewStates.Gone);
                DisplayMetrics displayMetrics = new DisplayMetrics();
                Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
                var height = displayMetrics.HeightPixels;
                var width = displayMetrics.WidthPixels;
                var layoutParams = (LinearLayout.LayoutParams)headerImageViewForHeaderVideo.LayoutParameters;
                layoutParams.Width = width + 30;
                layoutParams.Height = height + 30;
                headerImageViewForHeaderVideo.LayoutParameters = layoutParams;
            }
            else if (newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait)
            {
                activity.SetToolbarVisibility(ViewStates.Visible);
                var layoutParams = (LinearLayout.LayoutParams)headerImageViewForHeaderVideo.LayoutParameters;
                layoutParams.Width = LinearLayout.LayoutParams.MatchParent;
                // Portrait restores full width and a fixed 300 dp height, converted to pixels. For
                // example, at a density of 3.0 that is 900 px.
                layoutParams.Height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 300, Resources.DisplayMetrics);
                headerImageViewForHeaderVideo.LayoutParameters = layoutParams;

            }
        }
    }
}
