/*
 * Shows a branded login screen with an animated backdrop and logo, then offers Facebook login,
 * email login, email signup or skip. OnCreate reads intent extras to decide whether the screen
 * runs as a popup that returns a result to its caller, or as a startup screen that may pass
 * straight through to HomeActivity. In startup mode it also caches home-screen tiles in the
 * background, and that task releases a semaphore when it finishes. When the logo animation ends,
 * Initialise registers the Facebook callback and binds the button handlers. Successful logins and
 * signups, skip, and a Facebook cancel or error all end in CloseScreen, which runs once, registers
 * for push notifications, then opens HomeActivity or sets the popup result before finishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using FFImageLoading.Views;
using MobileApp.Android.Controls;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using MobileApp.Android.Social;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.Request;
using MobileApps.Common.Models.Response;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace MobileApp.Android.Activities
{
    /// <summary>
    /// AdjustResize makes the window shrink above the soft keyboard so the email forms stay
    /// reachable. SingleTop delivers a new launch to this instance when it is already on top,
    /// instead of stacking a second login screen.
    /// </summary>
    [Activity(Label = "@string/app_name", WindowSoftInputMode = SoftInput.AdjustResize, LaunchMode = LaunchMode.SingleTop)]
    public class LoginActivity : BaseLaunchActivity
    {
        /// <summary>
        /// Base delay in milliseconds for the logo scale-and-move step; 250 ms is added to it, so
        /// the logo jumps 750 ms after its image loads.
        /// </summary>
        private int SCREEN_TRANSITION_TIME = 500;

        private bool requiresLogin;

        private Vibrator vibrator;

        private ImageViewAsync loginBotRightGradient;
        private ImageViewAsync loginSplashImageView;
        private ImageViewAsync logoImageView;

        private ViewGroup loginButtonsLayout;

        private ViewGroup loginSkipButton;
        private ViewGroup loginFacebookButton;
        private ViewGroup loginViaEmailButton;
        private TextView loginViaEmailButtonText;
        private TextView loginViaEmailButtonTextShadow;

        private ViewGroup emailLoginSignupLayout;

        private ViewGroup emailSignupLayout;

        private TextView emailLoginTitlePicker;
        private EditText emailSignupFirstNameText;
        private EditText emailSignupLastNameText;
        private EditText emailSignupEmailText;
        private EditText emailSignupPasswordText;
        private EditText emailSignupBirthdayText;

        /// <summary>
        /// ISO date (yyyy-MM-dd) sent to the signup API, kept apart from the display text in the
        /// birthday field. It stays null until a date is picked, and signup validation rejects it
        /// while null.
        /// </summary>
        private string emailSignupBirthday;

        private Button emailSignupCancelButton;
        private Button emailSignupDoneButton;
        private Button emailSignupLoginButton;

        private ViewGroup emailLoginLayout;

        private Button emailLoginCancelButton;
        private Button emailLoginButton;
        private EditText emailLoginEmailText;
        private EditText emailLoginPasswordText;

        private ICallbackManager callbackManager;
        private string campaignUniqueID;
        private string launchPageUniqueID;
        private bool asPopup;
        private ViewGroup closeButton;
        private ViewGroup promptMessageFrame;
        private TextView promptMessageText;
        private string promptMessage;
        private View fakePaddingViewPromptMessage;
        /// <summary>
        /// Makes sure the backdrop fade starts only once, whichever comes first: the 500 ms
        /// timeout, the image loading, or the image failing to load.
        /// </summary>
        private bool splashDone;

        /// <summary>
        /// When true, the login buttons are never shown; the screen closes itself 500 ms after the
        /// logo callback runs.
        /// </summary>
        private bool passThroughScreen = false;
        /// <summary>
        /// The picker's index is cast straight to Salutation, so index 0 ("Mr") becomes
        /// (Salutation)0. The order of the choices array must match the enum values. Undefined
        /// means no title is chosen yet, and signup refuses that.
        /// </summary>
        private SharedMobileHelper.Salutation emailLoginTitlePickerChoice = SharedMobileHelper.Salutation.Undefined;

        protected override int? LayoutResource
        {
            get { return Resource.Layout.Login; }
        }

        /// <summary>
        /// Starts at zero permits. The tile-cache task releases it once, and CloseScreen waits on
        /// it outside popup mode. Popup mode never starts that task, so it must also never wait.
        /// </summary>
        private SemaphoreSlim ssWaitForServerData = new SemaphoreSlim(0);

        /// <summary>
        /// Reads the launch extras first, because passThroughScreen and the popup branches below
        /// depend on them. It then binds views and starts the animations; Initialise is deferred
        /// until the logo animation finishes.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            requiresLogin = true;

            vibrator = (Vibrator)GetSystemService(Context.VibratorService);
            OverridePendingTransition(0, 0);

            // Extras from the launching intent. The four "from…/open…" flags are only echoed back
            // in the popup result set by CloseScreen.
            asPopup = Intent.GetBooleanExtra("asPopup", false);
            forceShow = Intent.GetBooleanExtra("forceShow", false);
            promptMessage = Intent.GetStringExtra("promptMessage");
            launchPageUniqueID = Intent.GetStringExtra("launchPageUniqueID");
            pushNotificationLinkType = Intent.GetStringExtra("pushNotificationLinkType");
            fromLike = Intent.GetBooleanExtra("fromLike", false);
            fromComment = Intent.GetBooleanExtra("fromComment", false);
            openChat = Intent.GetBooleanExtra("openChat", false);
            openBookNow = Intent.GetBooleanExtra("openBookNow", false);

            // && binds tighter than ||, so this reads !forceShow && ((settings present && logged
            // in) || campaign id set || (not popup && no startup prompt)). For example, a
            // logged-in user without forceShow passes through, while forceShow=true always shows
            // the screen.
            passThroughScreen = 
                !forceShow
                && (
                    SharedMobileHelper.APP_SETTINGS != null && SharedMobileHelper.APP_SETTINGS.IsLoggedIn
                     || !String.IsNullOrEmpty(campaignUniqueID)
                     || (!asPopup && !SharedMobileHelper.PROMPT_LOGIN_ON_STARTUP)
                   );

            // SetStatusBarColor only exists from API 21 (Lollipop).
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.SetStatusBarColor(Color.Black);
            }

            loginBotRightGradient = FindViewById<ImageViewAsync>(Resource.Id.loginBotRightGradient);
            loginSplashImageView = FindViewById<ImageViewAsync>(Resource.Id.loginSplashImageView);
            logoImageView = FindViewById<ImageViewAsync>(Resource.Id.logo);

            loginButtonsLayout = FindViewById<RelativeLayout>(Resource.Id.loginButtonsLayout);

            loginSkipButton = FindViewById<ViewGroup>(Resource.Id.loginSkipButton);
            loginFacebookButton = FindViewById<ViewGroup>(Resource.Id.loginFacebookButton);
            loginViaEmailButton = FindViewById<ViewGroup>(Resource.Id.loginViaEmailButton);
            loginViaEmailButtonText = FindViewById<TextView>(Resource.Id.loginViaEmailButtonText);
            loginViaEmailButtonTextShadow = FindViewById<TextView>(Resource.Id.loginViaEmailButtonTextShadow);

            emailLoginSignupLayout = FindViewById<ViewGroup>(Resource.Id.emailLoginSignupLayout);

            emailSignupLayout = FindViewById<RelativeLayout>(Resource.Id.emailSignupLayout);
            emailSignupCancelButton = FindViewById<Button>(Resource.Id.emailSignupCancelButton);
            emailSignupDoneButton = FindViewById<Button>(Resource.Id.emailSignupDoneButton);
            emailSignupLoginButton = FindViewById<Button>(Resource.Id.emailSignupLoginButton);
            emailSignupFirstNameText = FindViewById<EditText>(Resource.Id.emailSignupFirstNameText);
            emailSignupLastNameText = FindViewById<EditText>(Resource.Id.emailSignupLastNameText);
            emailSignupEmailText = FindViewById<EditText>(Resource.Id.emailSignupEmailText);
            emailSignupPasswordText = FindViewById<EditText>(Resource.Id.emailSignupPasswordText);
            // Resets the field to the normal default typeface, then masks the typed characters
            // with the password transformation.
            emailSignupPasswordText.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
            emailSignupPasswordText.TransformationMethod = new PasswordTransformationMethod();
            emailSignupBirthdayText = FindViewById<EditText>(Resource.Id.emailSignupBirthdayText);
            // Opens a date picker. The chosen date is stored twice: once in the machine format
            // used for the request and once in the display format.
            emailSignupBirthdayText.Click += (object sender, EventArgs args) =>
            {
                var frag = DatePickerFragment.NewInstance(delegate (DateTime time)
                {
                    // Example: 5 March 1990 is stored as "1990-03-05" and shown as "05 March
                    // 1990"; the month name follows the current culture.
                    emailSignupBirthday = time.ToString("yyyy-MM-dd");
                    emailSignupBirthdayText.Text = time.ToString("dd MMMM yyyy");
                });
                frag.Show(this.FragmentManager, DatePickerFragment.TAG);
            };
            MobileAppHelper.SetVendorButtonColour(emailSignupDoneButton);

            emailLoginLayout = FindViewById<RelativeLayout>(Resource.Id.emailLoginLayout);
            emailLoginCancelButton = FindViewById<Button>(Resource.Id.emailLoginCancelButton);
            emailLoginButton = FindViewById<Button>(Resource.Id.emailLoginButton);
            emailLoginTitlePicker = FindViewById<TextView>(Resource.Id.emailLoginTitlePicker);
            emailLoginTitlePicker.Click += (object sender, EventArgs args) =>
            {
                // Display labels for the title picker; their indices are the Salutation values
                // stored below.
                var choices = new String[] { "Mr", "Mrs", "Ms", "Miss" };

                // The current choice is passed as the preselected index. The callback stores the
                // picked index and shows its label.
                MobileAppHelper.PopupItemsDialog(this, "Select title", choices, (int)emailLoginTitlePickerChoice, delegate (int choice)
                {
                    emailLoginTitlePickerChoice = (SharedMobileHelper.Salutation)choice;
                    emailLoginTitlePicker.Text = choices[choice];
                });
            };
            emailLoginEmailText = FindViewById<EditText>(Resource.Id.emailLoginEmailText);
            emailLoginPasswordText = FindViewById<EditText>(Resource.Id.emailLoginPasswordText);
            emailLoginPasswordText.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
            emailLoginPasswordText.TransformationMethod = new PasswordTransformationMethod();
            MobileAppHelper.SetVendorButtonColour(emailLoginButton);

            promptMessageFrame = FindViewById<ViewGroup>(Resource.Id.promptMessageFrame);
            fakePaddingViewPromptMessage = FindViewById<View>(Resource.Id.fakePaddingViewPromptMessage);
            promptMessageText = FindViewById<TextView>(Resource.Id.promptMessageText);
            closeButton = FindViewById<ViewGroup>(Resource.Id.closeButton);

            // The message banner and its spacer view are shown or hidden together, so the layout
            // keeps no gap when there is no message.
            if (!String.IsNullOrEmpty(promptMessage))
            {
                promptMessageFrame.Visibility = ViewStates.Visible;
                fakePaddingViewPromptMessage.Visibility = ViewStates.Visible;
                promptMessageText.Text = promptMessage;
            }
            else
            {
                promptMessageFrame.Visibility = ViewStates.Gone;
                fakePaddingViewPromptMessage.Visibility = ViewStates.Gone;
                promptMessageText.Text = null;
            }

            // In popup mode there is no skip option. Close reports Result.Canceled and finishes
            // without going through CloseScreen, so no notification setup or HomeActivity launch
            // happens.
            if (asPopup)
            {
                loginSkipButton.Visibility = ViewStates.Gone;
                closeButton.Click += (object sender, EventArgs args) =>
                {
                    SetResult(Result.Canceled);
                    Finish();
                };
            }
            else
            {
                // Startup mode has no close button. A loading indicator is shown only when the
                // screen is going to pass straight through.
                closeButton.Visibility = ViewStates.Gone;
                if (passThroughScreen)
                {
                    MobileAppHelper.ShowLoading(this, true, null, 1500);
                }

                // Cache Home Screen Tiles...
                Task.Run(async delegate
                {
                    // Runs off the UI thread. The Release afterwards is what lets CloseScreen
                    // continue past its wait in startup mode.
                    Log.Debug("LoadAndCacheHomeScreenTiles");
                    await MobileAppHelper.LoadAndCacheHomeScreenTiles(this);
                    ssWaitForServerData.Release();
                });
                Log.Debug("LoadAndCacheHomeScreenTiles.done");
            }

            // Location tracking is started only for standalone builds, with the service flagged to
            // keep running.
            if (!SharedMobileHelper.IsContainerApp)
            {
                App.LocationServiceAlwaysRunning = true;
                App.StartLocationTracking(this);
            }

            // Initialise is called only from the logo animation path. In the pass-through branch
            // it never runs, so the Facebook callback and click handlers are never set up.
            BeginAnimationSequences(delegate
            {
                Initialise();
            });
        }

        /// <summary>
        /// Runs two independent sequences: the backdrop fade, which happens only when a backdrop
        /// URL exists, and the logo step. The logo step decides whether to show the buttons and
        /// call finishedCallback, or to close the screen.
        /// </summary>
        private void BeginAnimationSequences(Action finishedCallback)
        {
            var backDropUrl = SharedMobileHelper.LOGIN_BACKDROP_IMAGE_URL;
            if (!String.IsNullOrEmpty(backDropUrl))
            {
                // Both views stay hidden until the backdrop image or the timeout fallback triggers
                // the fade.
                loginSplashImageView.Visibility = ViewStates.Invisible;
                loginBotRightGradient.Visibility = ViewStates.Invisible;
                // Fades the backdrop to full opacity and the corner gradient to half opacity over
                // 500 ms.
                Action startSplashAnimation = () =>
                    {
                        Log.Debug("LoginActivity.BeginAnimationSequences.startSplashAnimation");
                        loginSplashImageView.Alpha = 0;
                        loginSplashImageView.Visibility = ViewStates.Visible;
                        loginSplashImageView.Animate().Alpha(1).SetDuration(500);

                        loginBotRightGradient.Alpha = 0;
                        loginBotRightGradient.Visibility = ViewStates.Visible;
                        loginBotRightGradient.Animate().Alpha(0.5f).SetDuration(500);
                    };
                splashDone = false;
                // Fallback after 500 ms if the backdrop has not loaded yet. Standalone apps swap
                // in the stock splash drawable first; container apps fade in whatever the view
                // currently holds.
                new Handler().PostDelayed(delegate
                {
                    if (!splashDone)
                    {
                        splashDone = true;
                        
                        // Default to using Container images if we're a White-Labelling Container, otherwise use standalone app (current version) default background image...no specific theming
                        if (!SharedMobileHelper.IsContainerApp)
                            loginSplashImageView.SetImageResource(Resource.Drawable.AndroidStockFallbackSplash);

                        startSplashAnimation();
                    }
                }, 500);
                // Success and failure share the same guarded handler, so the fade runs exactly
                // once whether the image arrives, fails, or the timeout wins.
                CacheHelper.LoadImageFromUrlOrCachedAsync(this, loginSplashImageView, backDropUrl, cache: true, loadCompleteCallback: delegate (ImageViewAsync imageView)
                {
                    if (!splashDone)
                    {
                        splashDone = true;
                        startSplashAnimation();
                    }
                }, loadFailedCallback: delegate (ImageViewAsync imageView)
                {
                    if (!splashDone)
                    {
                        splashDone = true;
                        startSplashAnimation();
                    }
                });
            }

            // Invoked on logo load success or failure, or directly with null when there is no logo
            // URL. It ignores its argument and checks logoImageView.Drawable instead.
            Action<ImageViewAsync> animateLogoCallback = delegate (ImageViewAsync imageView)
            {
                Log.Debug("LoginActivity.BeginAnimationSequences.runLogoAnimation");

                // Buttons are shown in popup mode, or when not passing through and no target page
                // was requested. Otherwise, for example when a push notification supplied
                // launchPageUniqueID, the screen closes after 500 ms and HomeActivity opens that
                // page.
                if (asPopup || (!passThroughScreen && String.IsNullOrEmpty(launchPageUniqueID)))
                {
                    Log.Debug("LoginActivity.BeginAnimationSequences.runLogoAnimation - logoImageView.Drawable = " + logoImageView.Drawable);
                    if (logoImageView.Drawable != null)
                    {
                        // Scales to 80% around the view's centre. Duration 0 makes it an instant
                        // jump once the start offset expires.
                        var setAnimationScaleSmaller = new ScaleAnimation(1f, 0.8f, 1f, 0.8f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f)
                        {
                            Duration = 0
                        };

                        // Moves the logo up by half the screen height minus half the logo height,
                        // using integer division. For example, 1920 px screen and 200 px logo
                        // gives -(960 - 100) = -860 px.
                        var setAnimationMoveUp = new TranslateAnimation(0f, 0f, 0f, -(Resources.DisplayMetrics.HeightPixels / 2 - logoImageView.Drawable.IntrinsicHeight / 2))
                        {
                            Duration = 0
                        };

                        // The true argument shares one interpolator across both animations.
                        // FillAfter keeps the logo at its scaled, raised position after the
                        // zero-length animation ends.
                        AnimationSet animationScaleMoveUp = new AnimationSet(true);
                        animationScaleMoveUp.FillAfter = true;
                        animationScaleMoveUp.StartOffset = SCREEN_TRANSITION_TIME + 250;
                        animationScaleMoveUp.AddAnimation(setAnimationScaleSmaller);
                        animationScaleMoveUp.AddAnimation(setAnimationMoveUp);

                        // Once the logo has moved, the buttons fade in and Initialise binds the
                        // handlers.
                        animationScaleMoveUp.AnimationEnd += (object sender, Animation.AnimationEndEventArgs args) =>
                        {
                            Log.Debug("LoginActivity.BeginAnimationSequences.runLogoAnimation - AnimationEnd");
                            BeginButtonsAnimation();
                            finishedCallback?.Invoke();
                        };
                        Log.Debug("LoginActivity.BeginAnimationSequences.runLogoAnimation - StartAnimation");
                        logoImageView.StartAnimation(animationScaleMoveUp);

                    }
                    else
                    {
                        // With no drawable, because the load failed or there was no URL, the move
                        // is skipped and the buttons appear at once.
                        BeginButtonsAnimation();
                        finishedCallback?.Invoke();
                    }
                }
                else
                {
                    new Handler().PostDelayed(delegate
                    {
                        CloseScreen();
                    }, 500);
                }
            };

            var logoUrl = SharedMobileHelper.VENDOR_LOGO_IMAGE_URL;
            if (!String.IsNullOrEmpty(logoUrl))
            {
                // The same callback is passed for success and failure, so the screen continues
                // even if the logo cannot load.
                CacheHelper.LoadImageFromUrlOrCachedAsync(this, logoImageView, logoUrl, cache: true, loadCompleteCallback: animateLogoCallback, loadFailedCallback: animateLogoCallback);

                // move logo to fit Container/Tenancy decided width 200 x height (which may not be square)
                var logoImageViewLayoutParams = (RelativeLayout.LayoutParams)logoImageView.LayoutParameters;
                // Converts 200 dp to pixels for the current density (for example, 600 px at
                // density 3.0). The params object is changed in place and the height is left as
                // the layout defines it.
                logoImageViewLayoutParams.Width = (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, 200, Resources.DisplayMetrics);
            }
            else
                animateLogoCallback(null);
        }

        /// <summary>
        /// Fades the button panel in over 250 ms. The skip button appears only outside popup mode
        /// and only when skipping at startup is allowed by settings.
        /// </summary>
        private void BeginButtonsAnimation()
        {
            Log.Debug("LoginActivity.BeginButtonsAnimation");
            loginButtonsLayout.Visibility = ViewStates.Visible;
            loginButtonsLayout.Alpha = 0;
            loginButtonsLayout.AnimationEnd += (object sender, Animation.AnimationEndEventArgs args) =>
            {
                loginButtonsLayout.Visibility = ViewStates.Visible;
            };
            loginButtonsLayout.Animate().Alpha(1).SetDuration(250);
            if (!asPopup && SharedMobileHelper.PROMPT_LOGIN_ON_STARTUP_ALLOW_SKIP)
            {
                loginSkipButton.Visibility = ViewStates.Visible;
                loginSkipButton.Alpha = 0;
                loginSkipButton.Animate().Alpha(1).SetDuration(250);
                loginSkipButton.AnimationEnd += (object sender, Animation.AnimationEndEventArgs args) =>
                {
                    loginSkipButton.Visibility = ViewStates.Visible;
                };
            }
        }

        private void Initialise()
        {
            // The Facebook callback is registered before the click handlers are bound, so a tap on
            // the Facebook button always has somewhere to deliver its result.
            InitialiseFacebook(savedInstanceState);
            BindHandlers();
        }

        private void BindHandlers()
        {
            // With a remembered global profile, the Facebook button is hidden and the email button
            // becomes a one-tap "Login as <first name>". The shadow text is copied so both labels
            // match.
            if (SharedMobileHelper.GLOBAL_PROFILE != null)
            {
                loginFacebookButton.Visibility = ViewStates.Gone;
                loginViaEmailButtonText.Text = "Login as " + SharedMobileHelper.GLOBAL_PROFILE.MemberFirstName;
                loginViaEmailButtonTextShadow.Text = loginViaEmailButtonText.Text;
            }
            else
                loginFacebookButton.Visibility = ViewStates.Visible;

            loginFacebookButton.Click += (object sender, EventArgs args) =>
            {
                // The result comes back through OnActivityResult, which hands it to
                // callbackManager and then to the callback registered in InitialiseFacebook.
                LoginManager.Instance.LogInWithReadPermissions(this, new List<string> { "email", "public_profile", "user_location", "user_birthday" });
            };
            loginSkipButton.Click += (object sender, EventArgs args) =>
            {
                // A short 75 ms vibration, then the same close path used after a login.
                vibrator?.Vibrate(75);
                CloseScreen();
            };
            loginViaEmailButton.Click += (object sender, EventArgs args) =>
            {
                Action showEmailForm = () =>
                {
                    MobileAppHelper.ShowViewTransition(emailLoginSignupLayout, show: true, duration: 150);
                    MobileAppHelper.ShowViewTransition(emailSignupLayout, show: true, duration: 150);
                };
                // For a remembered profile, its fields are copied into APP_SETTINGS first. The
                // user is then logged in again without a form, using the stored OAuth token for
                // "oauth" logins or the stored encrypted password otherwise.
                if (SharedMobileHelper.GLOBAL_PROFILE != null)
                {
                    setGlobalProfile();
                    if (SharedMobileHelper.GLOBAL_PROFILE.LoginType == "oauth")
                        performFacebookLogin(SharedMobileHelper.GLOBAL_PROFILE.OAuthExternalAccessToken);
                    else
                    {
                        performLoginMember(SharedMobileHelper.GLOBAL_PROFILE.Username, SharedMobileHelper.GLOBAL_PROFILE.CryptedPassword, passwordCrypted: true);
                    }
                }
                else
                    showEmailForm();
            };
            // Cancel hides the whole overlay; the signup panel inside keeps its state for the next
            // open.
            emailSignupCancelButton.Click += (object sender, EventArgs args) =>
            {
                checkAndCloseSoftKeyboard();
                MobileAppHelper.ShowViewTransition(emailLoginSignupLayout, show: false, duration: 150);
            };
            emailSignupDoneButton.Click += (object sender, EventArgs args) =>
            {
                performSignupMember();
            };
            // Switches from the signup panel to the login panel inside the same overlay. The login
            // panel's cancel switches back.
            emailSignupLoginButton.Click += (object sender, EventArgs args) =>
            {
                checkAndCloseSoftKeyboard();
                MobileAppHelper.ShowViewTransition(emailSignupLayout, show: false, duration: 150);
                MobileAppHelper.ShowViewTransition(emailLoginLayout, show: true, duration: 150);
            };
            emailLoginCancelButton.Click += (object sender, EventArgs args) =>
            {
                checkAndCloseSoftKeyboard();
                MobileAppHelper.ShowViewTransition(emailLoginLayout, show: false, duration: 150);
                MobileAppHelper.ShowViewTransition(emailSignupLayout, show: true, duration: 150);
            };
            emailLoginButton.Click += (object sender, EventArgs args) =>
            {
                // Null arguments make performLoginMember read the typed email and password fields.
                performLoginMember(null, null, passwordCrypted: false);
            };
        }

        private void checkAndCloseSoftKeyboard()
        {
            // The window token comes from the focused view, so nothing is hidden when no view has
            // focus.
            View view = this.CurrentFocus;
            if (view != null)
            {
                InputMethodManager input_mng = (InputMethodManager)GetSystemService(Context.InputMethodService);

                input_mng.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        private void InitialiseFacebook(Bundle savedInstanceState)
        {
            // The SDK is initialised before the callback manager is created and registered with
            // LoginManager.
            FacebookSdk.SdkInitialize(ApplicationContext);
            callbackManager = CallbackManagerFactory.Create();
            var callback = new FacebookCallback<LoginResult>
            {
                HandleSuccess = loginResult =>
                {
                    // A successful Facebook login swaps the Facebook token for a server login.
                    // Cancel and error both go through CloseScreen, the same as a skip.
                    if (loginResult != null)
                    {
                        performFacebookLogin(loginResult.AccessToken.Token);
                    }
                },
                HandleCancel = () =>
                {
                    CloseScreen();
                },
                HandleError = loginError =>
                {
                    CloseScreen();
                }
            };
            LoginManager.Instance.RegisterCallback(callbackManager, callback);
        }

        private void performFacebookLogin(string accessToken)
        {
            // Only a successful response for a known member shows a toast and closes. A null,
            // failed or member-not-found response leaves the screen open.
            MobileAppHelper.PerformMemberLoginExternalProvider(this, SharedMobileHelper.APPLICATION_KEY, "Facebook", accessToken, delegate (LoginAppApiResponse loginResponse)
            {
                if (loginResponse != null && loginResponse.Success && !loginResponse.MemberNotFound)
                {
                    // The toast text depends on whether the server reports a first login: a
                    // new-member welcome or a returning-member greeting.
                    if (loginResponse.IsFirstLogin)
                    {
                        MobileAppHelper.ShowToast(this, String.Format("Thanks " + loginResponse.ContactFirstName + ". You are now a member with {0}!", SharedMobileHelper.APPLICATION_TITLE), ToastLength.Long);
                    }
                    else
                    {
                        MobileAppHelper.ShowToast(this, SharedMobileHelper.AlertMessage.MemberLoginReturningSuccess, loginResponse.ContactFirstName, ToastLength.Short);
                    }
                    CloseScreen();
                }
            });
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The Facebook SDK needs this forwarding to deliver its login result to the registered
            // callback.
            callbackManager.OnActivityResult(requestCode, (int)resultCode, data);
        }

        /// <summary>
        /// Once-only guard for CloseScreen. It is set on every close path, including skip and
        /// Facebook cancel, not just on a real login.
        /// </summary>
        bool loginSuccess = false;

        bool forceShow;
        string pushNotificationLinkType;
        bool fromLike;
        bool fromComment;
        bool openChat;
        bool openBookNow;

        /// <summary>
        /// Runs at most once. Outside popup mode it blocks until the tile-cache task signals, sets
        /// up notifications, optionally refreshes app data, opens HomeActivity and/or returns a
        /// popup result, then finishes.
        /// </summary>
        private async void CloseScreen()
        {
            if (loginSuccess)
                return;

            // The flag is set before any waiting or awaiting, so a second trigger during this work
            // returns immediately.
            loginSuccess = true;

            // Wait for already running async load of LoadAndCacheHomeScreenTiles
            if (!asPopup)
                ssWaitForServerData.Wait();

            // Outside popup mode, the background tile caching has signalled completion by this
            // point.
            MobileAppHelper.ShowLoading(this, false, "Loading...");

            // Standalone apps subscribe to their notification topic. Container apps register by
            // application key, which must parse as a Guid or the constructor throws.
            if (!SharedMobileHelper.IsContainerApp)
            {
                MobileAppHelper.SetupPushNotifications(null, SharedMobileHelper.AMAZON_SNS_TOPIC_ARN_STANDALONE_APP, SharedMobileHelper.SessionTopicType.Standalone);
            }
            else
            {
                MobileAppHelper.RegisterForContainerAppNotifications(new Guid(SharedMobileHelper.APPLICATION_KEY));
            }

            // HomeActivity opens for every startup-mode close, and for popups only when a target
            // page was requested. A plain popup just returns its result.
            if (!asPopup || !String.IsNullOrEmpty(launchPageUniqueID))
            {
                // need to get app data if coming from Login form
                if (asPopup || forceShow)
                {
                    await MobileAppHelper.FetchAppData(this);
                }

                var intent = new Intent(this, typeof(HomeActivity));
                intent.PutExtra("launchPageUniqueID", launchPageUniqueID);
                intent.PutExtra("pushNotificationLinkType", pushNotificationLinkType);
                intent.PutExtra("previousActivity", "Login");
                StartActivity(intent);
            }

            // Popup callers get Result.Ok with the four flags they launched the screen with.
            if (asPopup)
            {
                var resultIntent = new Intent();
                resultIntent.PutExtra("fromLike", fromLike);
                resultIntent.PutExtra("fromComment", fromComment);
                resultIntent.PutExtra("openBookNow", openBookNow);
                resultIntent.PutExtra("openChat", openChat);
                SetResult(Result.Ok, resultIntent);
            }

            Finish();
        }

        private void enableForm()
        {
            // Called from the Task.Run work in performSignupMember, so the button changes are
            // posted to the UI thread.
            RunOnUiThread(delegate
            {
                emailSignupDoneButton.Alpha = 1;
                emailSignupDoneButton.Enabled = true;
            });
        }

        private void performSignupMember()
        {
            // The Done button is dimmed and disabled to prevent double submission. Every exit path
            // below re-enables it, except a successful signup, which closes the screen.
            emailSignupDoneButton.Alpha = 0.5f;
            emailSignupDoneButton.Enabled = false;

            var firstName = emailSignupFirstNameText.Text?.Trim();
            var lastName = emailSignupLastNameText.Text?.Trim();
            // The corrected email is written back to the field so the user sees what was actually
            // submitted.
            emailSignupEmailText.Text = emailSignupEmailText.Text?.FixEmailAddress();
            var emailAddress = emailSignupEmailText.Text?.Trim();
            var password = emailSignupPasswordText.Text?.Trim();

            // Checks run in order and only the first failing field is reported. For example, a
            // missing title hides any name or email problems until it is fixed.
            bool formError = false;
            if (emailLoginTitlePickerChoice == SharedMobileHelper.Salutation.Undefined)
            {
                formError = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please select your title.", SharedMobileHelper.AlertType.Warning);
            }
            else if (String.IsNullOrEmpty(firstName))
            {
                formError = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter your first name.", SharedMobileHelper.AlertType.Warning);
            }
            else if (String.IsNullOrEmpty(lastName))
            {
                formError = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter your last name.", SharedMobileHelper.AlertType.Warning);
            }
            else if (String.IsNullOrEmpty(emailAddress) || !RegexHelper.EmailAddress.IsMatch(emailAddress))
            {
                formError = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter a valid email address.", SharedMobileHelper.AlertType.Warning);
            }
            else if (String.IsNullOrEmpty(password) || !RegexHelper.StrongPassword.IsMatch(password))
            {
                formError = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter a password (More than 6 characters with numbers, symbols or at least one uppercase letter).", SharedMobileHelper.AlertType.Warning);
            }
            else if (String.IsNullOrEmpty(emailSignupBirthday))
            {
                formError = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter your birthday.", SharedMobileHelper.AlertType.Warning);
            }

            if (formError)
            {
                enableForm();
                return;
            }

            // The signup and follow-up login run off the UI thread.
            Task.Run(async () =>
            {
                MobileAppHelper.ShowLoading(this, true, "Signing you up...");

                var signupMemberResponse = await ApiHelper.AccountApiService.SignupMember(new SignupMemberApiRequest(emailLoginTitlePickerChoice, firstName, lastName, emailAddress, password, emailSignupBirthday));

                if (signupMemberResponse != null && signupMemberResponse.Success)
                {
                    // After signup, the member is logged in with the same plain-text credentials.
                    // Completion hides the loader, shows a welcome toast and closes; the callback
                    // does not branch on loginResponse.
                    MobileAppHelper.PerformMemberLogin(this, SharedMobileHelper.APPLICATION_KEY, emailAddress, password, memberPasswordCrypted: false, onCompleteCallback: loginResponse =>
                    {
                        MobileAppHelper.ShowLoading(this, false, "Loading...");
                        MobileAppHelper.ShowToast(this, String.Format("Thanks " + firstName + ". You are now a member with {0}!", SharedMobileHelper.APPLICATION_TITLE), ToastLength.Long);
                        CloseScreen();
                    });
                }
                else if (signupMemberResponse != null && signupMemberResponse.Errors.Any(y => y == SharedMobileHelper.ErrorCode.SignupMemberDuplicateEmailAddress))
                {
                    // A duplicate email gets its own message; any other failure gets the generic
                    // error. In both cases the form stays open and re-enabled for another try.
                    enableForm();
                    MobileAppHelper.ShowLoading(this, false, "Loading...");
                    MobileAppHelper.ErrorDialog(this, SharedMobileHelper.AlertMessage.SignupMemberDuplicateEmailAddress);
                }
                else
                {
                    enableForm();
                    MobileAppHelper.ShowLoading(this, false, "Loading...");
                    MobileAppHelper.ErrorDialog(this, SharedMobileHelper.AlertMessage.Error);
                }
            });
        }

        /// <summary>
        /// Serves both the typed login form, when given null arguments, and the remembered-profile
        /// login, which passes a stored encrypted password. Validation failures just show an alert
        /// and return.
        /// </summary>
        private async void performLoginMember(string emailAddress, string password, bool passwordCrypted)
        {
            // ?? falls back to the typed fields only when the caller passed null.
            emailAddress = emailAddress ?? emailLoginEmailText.Text.Trim();
            password = password ?? emailLoginPasswordText.Text.Trim();

            bool formErrors = false;
            if (String.IsNullOrEmpty(emailAddress))
            {
                formErrors = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter your email address.", SharedMobileHelper.AlertType.Warning);
            }
            else if (String.IsNullOrEmpty(password))
            {
                formErrors = true;
                MobileAppHelper.AlertDialog(this, "Error", "Please enter your password.", SharedMobileHelper.AlertType.Warning);
            }

            if (formErrors)
                return;

            MobileAppHelper.ShowLoading(this, true, "Logging In...");

            var loginRequest = new LoginAppApiRequest(SharedMobileHelper.APPLICATION_KEY,
                                                      SharedMobileHelper.AppLoadedWithinContainer,
                                                      null,
                                                      MobileAppHelper.APP_VERSION,
                                                      MobileAppHelper.GetUniqueDeviceID(),
                                                      "Android",
                                                      MobileAppHelper.GetDeviceType(),
                                                      emailAddress,
                                                      password,
                                                      true,
                                                      passwordCrypted);

            // The success callback updates settings from the remembered profile and the response.
            // The error callback logs without notifying developers and shows a failure dialog. The
            // returned response is then checked again below.
            var loginResponse = await ApiHelper.AccountApiService.PerformLogin(loginRequest, response =>
            {
                if (response != null && response.Success)
                {
                    // Profile fields are copied into APP_SETTINGS before ProcessLoginAndroid runs,
                    // so anything that call writes lands on top of them.
                    setGlobalProfile();
                    MobileAppHelper.ProcessLoginAndroid(loginRequest, response);
                }
            }, delegate (Exception ex, SharedMobileHelper.AlertMessage message)
            {
                Log.Error($"Could not login via API from performLoginMember ({ex?.Message}).", ex?.ToString(), notifyDeveloper: false);
                MobileAppHelper.ErrorDialog(this, SharedMobileHelper.AlertMessage.MemberLoginFailed);
            });

            if (loginResponse != null && loginResponse.Success)
            {
                MobileAppHelper.ShowLoading(this, false, "Loading...");
                // The greeting reads the first name from APP_SETTINGS rather than from the
                // response.
                MobileAppHelper.ShowToast(this, SharedMobileHelper.AlertMessage.MemberLoginReturningSuccess, SharedMobileHelper.APP_SETTINGS.MemberFirstName, ToastLength.Short);
                CloseScreen();
            }
            else if (loginResponse != null && loginResponse.Errors.Any(y => y == SharedMobileHelper.ErrorCode.MemberLoginInvalid))
            {
                // Invalid credentials get a specific toast and other failures a generic one. The
                // screen stays open for a retry either way.
                MobileAppHelper.ShowLoading(this, false, "Loading...");
                MobileAppHelper.ShowToast(this, SharedMobileHelper.AlertMessage.MemberLoginInvalidEmailPassword);
            }
            else
            {
                MobileAppHelper.ShowLoading(this, false, "Loading...");
                MobileAppHelper.ShowToast(this, SharedMobileHelper.AlertMessage.MemberLoginFailed);
            }
        }

        /// <summary>
        /// Copies the remembered global profile into APP_SETTINGS, marks it authorised, and
        /// persists the settings. It does nothing when there is no profile; APP_SETTINGS itself is
        /// assumed non-null.
        /// </summary>
        private void setGlobalProfile()
        {
            var sourceModel = SharedMobileHelper.GLOBAL_PROFILE;
            if (sourceModel != null)
            {
                SharedMobileHelper.APP_SETTINGS.IsAuthorised = true;
                SharedMobileHelper.APP_SETTINGS.IsLoggedIn = sourceModel.IsLoggedIn;
                SharedMobileHelper.APP_SETTINGS.LoginType = sourceModel.LoginType;
                SharedMobileHelper.APP_SETTINGS.OAuthProvider = sourceModel.OAuthProvider;
                SharedMobileHelper.APP_SETTINGS.OAuthExternalAccessToken = sourceModel.OAuthExternalAccessToken;
                SharedMobileHelper.APP_SETTINGS.Username = sourceModel.Username;
                SharedMobileHelper.APP_SETTINGS.CryptedPassword = sourceModel.CryptedPassword;
                SharedMobileHelper.APP_SETTINGS.MemberSalutation = sourceModel.MemberSalutation;
                SharedMobileHelper.APP_SETTINGS.MemberFirstName = sourceModel.MemberFirstName;
                SharedMobileHelper.APP_SETTINGS.MemberLastName = sourceModel.MemberLastName;
                SharedMobileHelper.APP_SETTINGS.MemberPhoneNumber = sourceModel.MemberPhoneNumber;
                SharedMobileHelper.APP_SETTINGS.MemberPostcode = sourceModel.MemberPostcode;
                MobileAppHelper.UpdateAppSettingPrefs();
            }
        }

        public override void OnBackPressed()
        {
            // Back first closes the email overlay, including whichever inner panel is showing.
            // Only when no overlay is open does it send the task to the background instead of
            // finishing this activity.
            if (emailLoginSignupLayout.Visibility == ViewStates.Visible)
            {
                if (emailSignupLayout.Visibility == ViewStates.Visible)
                    MobileAppHelper.ShowViewTransition(emailSignupLayout, show: false, duration: 150);
                if (emailLoginLayout.Visibility == ViewStates.Visible)
                    MobileAppHelper.ShowViewTransition(emailLoginLayout, show: false, duration: 150);
                MobileAppHelper.ShowViewTransition(emailLoginSignupLayout, show: false, duration: 150);
            }
            else
            {
                MoveTaskToBack(true); // do not allow back home to shutdown SPLASH
            }
        }
    }
}
