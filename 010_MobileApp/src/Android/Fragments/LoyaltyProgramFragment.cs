/*
 * Shows a stamp-card loyalty program and lets the user collect points and redeem the reward.
 * OnCreateView finds the views, wires the buttons and starts the async setData, which fetches the
 * program state and builds the points grid through setupPointsUI and setButtonStates. Scanning and
 * logging in run as separate activities, and their results come back through OnActivityResult,
 * which either reloads everything or redraws the grid from the scan response. The staff redeem
 * flow in showRedeemRewardDialog and clearPointsStampedUI reads loyaltyProgramResponse, so it
 * depends on setData having completed successfully at least once.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Views;
using MobileApp.Android.Activities;
using MobileApp.Android.Adapters;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using MobileApps.Common;
using MobileApps.Common.Models;
using MobileApps.Common.Models.App;
using MobileApps.Common.Models.Ecommerce;
using MobileApps.Common.Models.Loyalty;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using static MobileApps.Common.SharedMobileHelper;
using Fragment = Android.Support.V4.App.Fragment;
using Orientation = Android.Content.Res.Orientation;

namespace MobileApp.Android.Fragments
{
    /// <summary>
    /// Both constructors set RetainInstance, so the same instance and its fields are reused when
    /// the activity is recreated by a configuration change.
    /// </summary>
    public class LoyaltyProgramFragment : Fragment
    {
        /// <summary>
        /// Supplies the UniqueID for every API call and for the scan intent, and the Reward text
        /// for the reward tile and the redeem dialog title.
        /// </summary>
        AppApiLoyaltyProgram loyaltyProgram { get; set; }
        LayoutInflater inflater;

        /// <summary>
        /// The players are created on each OnCreateView and started when a scan or redemption
        /// result arrives.
        /// </summary>
        MediaPlayer successSfx;
        MediaPlayer failureSfx;
        MediaPlayer unlockRewardSfx;

        /// <summary>
        /// These views are assigned in OnCreateView before setData runs, because setButtonStates
        /// changes their visibility without null checks.
        /// </summary>
        ImageButton scanButton;
        Button loginButton;
        Button redeemNowButton;

        TextView scanUnavailableMessage;
        TextView scanSubTitle;

        /// <summary>
        /// Holds the last successful GetLoyaltyProgram response and stays null until a fetch
        /// succeeds; clearPointsStampedUI reads its PointsRequired and showRedeemRewardDialog reads
        /// its CongratsSubTitle.
        /// </summary>
        GetLoyaltyProgramApiResponse loyaltyProgramResponse;

        /// <summary>
        /// Android calls this parameterless constructor when it recreates the fragment itself;
        /// loyaltyProgram is then restored from Arguments in OnCreateView.
        /// </summary>
        public LoyaltyProgramFragment()
        {
            RetainInstance = true;
        }

        public LoyaltyProgramFragment(AppApiLoyaltyProgram loyaltyProgram)
        {
            // The instance is retained across configuration changes, so loyaltyProgram survives
            // rotation. It is also kept in the arguments so a recreated fragment can restore it.
            RetainInstance = true;

            this.loyaltyProgram = loyaltyProgram;

            Bundle args = new Bundle();
            // A Bundle cannot hold the object directly, so it is stored as a JSON string under the
            // same key that OnCreateView reads back.
            args.PutString("loyaltyProgram", JsonConvert.SerializeObject(loyaltyProgram));
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.inflater = inflater;

            // The field is only null when the fragment was built through the parameterless
            // constructor, for example after process recreation, so the program is rebuilt from
            // the serialized argument.
            if (loyaltyProgram == null && Arguments != null && Arguments.ContainsKey("loyaltyProgram"))
                loyaltyProgram = JsonConvert.DeserializeObject<AppApiLoyaltyProgram>(Arguments.GetString("loyaltyProgram"));

            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The layout is inflated without a parent; the framework attaches the returned view to
            // the container.
            var contentView = inflater.Inflate(Resource.Layout.LoyaltyProgramFragment, null);


            // Create audio
            successSfx = MediaPlayer.Create(Activity, Resource.Raw.success);
            failureSfx = MediaPlayer.Create(Activity, Resource.Raw.failure);
            unlockRewardSfx = MediaPlayer.Create(Activity, Resource.Raw.unlock_reward);

            scanSubTitle = contentView.FindViewById<TextView>(Resource.Id.scanSubTitle);
            scanUnavailableMessage = contentView.FindViewById<TextView>(Resource.Id.scanUnavailableMessage);

            scanButton = contentView.FindViewById<ImageButton>(Resource.Id.scanButton);
            // The program id goes to the scan activity, and its result comes back in
            // OnActivityResult with a "loyaltyResponse" extra.
            scanButton.Click += delegate
            {
                Intent intent = new Intent(Activity, typeof(LoyaltyProgramQRScanActivity));
                intent.PutExtra("loyaltyProgramUniqueID", loyaltyProgram.UniqueID.ToString());

                // Scan and login both use request code 0, so OnActivityResult tells them apart
                // only by whether the "loyaltyResponse" extra is present.
                StartActivityForResult(intent, 0);
            };

            loginButton = contentView.FindViewById<Button>(Resource.Id.loginButton);
            // After login the result has no "loyaltyResponse" extra, so OnActivityResult reloads
            // through setData, which checks IsLoggedIn again when it sets the button states.
            loginButton.Click += delegate
            {
                Intent intent = new Intent(Activity, typeof(LoginActivity));
                intent.PutExtra("asPopup", true);
                intent.PutExtra("promptMessage", "Sign up to access membership rewards today!");

                StartActivityForResult(intent, 0);
            };

            redeemNowButton = contentView.FindViewById<Button>(Resource.Id.redeemNowButton);
            redeemNowButton.Click += delegate
            {
                showRedeemRewardDialog();
            };

            // setData is async void, so this method returns before the API call finishes and the
            // actions stay hidden until the response arrives.
            setData(contentView);

            return contentView;
        }

        /// <summary>
        /// Hides every action control first, so nothing can be tapped while the request is pending;
        /// setButtonStates reveals the right ones only on success.
        /// </summary>
        private async void setData(View view)
        {
            loginButton.Visibility = ViewStates.Gone;
            scanSubTitle.Visibility = ViewStates.Gone;
            scanButton.Visibility = ViewStates.Gone;
            scanUnavailableMessage.Visibility = ViewStates.Gone;

            GetLoyaltyProgramApiResponse response = await ApiHelper.AppApiService.GetLoyaltyProgram(
                new GetLoyaltyProgramApiRequest(loyaltyProgram.UniqueID));

            // The await can finish after the fragment has been detached, when Activity is null and
            // the view is no longer shown, so the result is dropped.
            if (!IsAdded || Activity == null)
                return;

            if (response != null && response.Success)
            {
                loyaltyProgramResponse = response;

                ImageViewAsync backdrop = view.FindViewById<ImageViewAsync>(Resource.Id.backdrop);
                // The backdrop appears only when the response has a URL; otherwise it is
                // collapsed.
                if (!string.IsNullOrEmpty(response.BackgroundImageUrl))
                {
                    backdrop.Visibility = ViewStates.Visible;
                    CacheHelper.LoadImageFromUrlOrCachedAsync(Activity, backdrop, response.BackgroundImageUrl);
                    // Lighten keeps the lighter of the image and the mostly opaque white filter in
                    // each channel, so dark parts of the image are lifted toward white.
                    backdrop.SetColorFilter(Color.Argb(200, 255, 255, 255), PorterDuff.Mode.Lighten);
                }
                else
                    backdrop.Visibility = ViewStates.Gone;

                setupPointsUI(view, response.PointsRequired, response.PointsRemaining, response.RewardsNotRedeemed, response.MaxRepeatsReached);

                TextView tvTitle = view.FindViewById<TextView>(Resource.Id.tvTitle);
                // A plain Reward string is shown as a bold title, and an empty one sets empty
                // text. A Reward containing "<h1>" hides the title view completely instead.
                if (string.IsNullOrEmpty(response.Reward) ||
                    !response.Reward.Contains("<h1>"))
                {
                    tvTitle.Text = response.Reward;
                    tvTitle.SetTypeFace(Context, FontType.Bold);
                    tvTitle.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
                }
                else
                    tvTitle.Visibility = ViewStates.Gone;

                TextView tvBody = view.FindViewById<TextView>(Resource.Id.tvBody);
                tvBody.Text = response.RewardDescription;
            }
            else
                MobileAppHelper.ErrorDialog(Activity, AlertMessage.TryAgainLater);
        }

        /// <summary>
        /// Set simple loyalty card
        /// </summary>
        private void setupPointsUI(View view, int pointsRequired, int pointsRemaining, int rewardsNotRedeemed, bool maxRepeatsReached, bool animateLastOnly = false)
        {
            // Configure buttons based on availability
            setButtonStates(rewardsNotRedeemed, maxRepeatsReached);

            // Configure grid of points            
            List<AppLoyaltyPoint> pointsList = new List<AppLoyaltyPoint>();

            // Add required points to list
            for (int i = 1; i <= pointsRequired; i++)
            {
                // For each tile i from 1 to pointsRequired, the last tile is the reward and the
                // first (pointsRequired - pointsRemaining) tiles are stamped. For example, 10
                // required with 3 remaining stamps tiles 1 to 7 and marks tile 7 as the newest,
                // with tile 10 as the reward. If pointsRequired is zero or less, the card has no
                // tiles.
                bool isReward = (i == pointsRequired);
                bool isStamped = (i <= (pointsRequired - pointsRemaining));
                bool animateStamp = (i == (pointsRequired - pointsRemaining));

                // A pending unredeemed reward shows the whole card stamped, whatever
                // pointsRemaining says.
                if (rewardsNotRedeemed > 0) isStamped = true;

                // Every tile animates unless animateLastOnly is set; in that case only the most
                // recently stamped tile does, which is what a successful scan uses.
                pointsList.Add(new AppLoyaltyPoint
                {
                    PointNumber = i,
                    IsReward = isReward,
                    IsStamped = isStamped,
                    Reward = isReward ? loyaltyProgram.Reward : null,
                    ShouldAnimate = animateLastOnly ? animateStamp : true,
                });
            }

            GridView grid = view.FindViewById<GridView>(Resource.Id.loyaltyGrid);

            var adapter = new LoyaltyPointsAdapter(Activity);            

            // Tiles are 75 dp in up to 5 columns. With fewer than 5 points, each missing column
            // adds 0.5 to the scale: 3 points give scale 2 and 150 dp tiles, 1 point gives scale 3
            // and 225 dp. With 5 or more points, tiles stay 75 dp.
            int pointSize = 75;
            int size = 1;
            double scale = 1;

            if (pointsList.Count >= 5)
            {
                size = 5;
            }
            else
            {                
                size = pointsList.Count;
                scale = 1 + ((5 - size) * 0.5);
            }

            pointSize = (int)Math.Round(pointSize * scale);

            adapter.PointSize = pointSize;            

            // The border starts at 0, so scaling still leaves it at 0.
            int borderSize = 0;
            borderSize = (int)Math.Round(borderSize * scale);
            adapter.BorderSize = borderSize;

            // Icon padding grows with the tile size, for example 6 becomes 12 when 3 points give
            // scale 2.
            int iconPadding = 6;
            iconPadding = (int)Math.Round(iconPadding * scale);
            adapter.IconPadding = iconPadding;

            adapter.Items = pointsList;
            adapter.ParentActivity = Activity;
            grid.Adapter = adapter;
            
            // The column width is converted from dp to pixels because SetColumnWidth takes pixels.
            grid.SetColumnWidth((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, pointSize, Resources.DisplayMetrics));

            // The grid is square, with both sides equal to the width of size columns. For example,
            // 10 points give a 375 dp square with two rows of 75 dp tiles, and 3 points give 450
            // dp.
            int gridSize = pointSize * size;
            LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, gridSize, Resources.DisplayMetrics), (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, gridSize, Resources.DisplayMetrics));

            lp.Gravity = GravityFlags.CenterHorizontal;
            lp.TopMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 50, Resources.DisplayMetrics);

            grid.LayoutParameters = lp;
        }

        /// <summary>
        /// Clears the points stamped set in data
        /// and resets the UI
        /// </summary>
        private void clearPointsStampedUI(View view, bool maxRepeatsReached)
        {            
            // Passing PointsRequired as the remaining count and 0 unredeemed rewards leaves no
            // tile stamped, and the buttons fall back to the scan, login or unavailable state.
            setupPointsUI(view, loyaltyProgramResponse.PointsRequired, loyaltyProgramResponse.PointsRequired, 0, maxRepeatsReached);
        }

        /// <summary>
        /// Three states in priority order: a pending reward shows only the green redeem button,
        /// even when max repeats is reached. Otherwise, when repeats remain, login state decides
        /// between the scan and login controls. In the remaining case, only the unavailable message
        /// is shown.
        /// </summary>
        private void setButtonStates(int rewardsNotRedeemed, bool maxRepeatsReached)
        {
            // Non-actionable
            if (rewardsNotRedeemed > 0) // User has reward to redeem
            {
                scanUnavailableMessage.Visibility = ViewStates.Gone;
                loginButton.Visibility = ViewStates.Gone;

                scanSubTitle.Visibility = ViewStates.Gone;
                scanButton.Visibility = ViewStates.Gone;

                redeemNowButton.Visibility = ViewStates.Visible;

                redeemNowButton.SetBackgroundColor(Color.ParseColor("#00C853")); // Green
                redeemNowButton.SetTextColor(Color.White);
            }
            else if (!maxRepeatsReached) // Max loyalty times not reached
            {
                redeemNowButton.Visibility = ViewStates.Gone;

                scanUnavailableMessage.Visibility = ViewStates.Gone;

                // Login state is read from the shared settings each time this runs, so a reload
                // after the login activity picks up the new state.
                if (SharedMobileHelper.APP_SETTINGS.IsLoggedIn)
                {
                    loginButton.Visibility = ViewStates.Gone;

                    scanSubTitle.Visibility = ViewStates.Visible;
                    scanButton.Visibility = ViewStates.Visible;                    
                }
                else
                {
                    loginButton.Visibility = ViewStates.Visible;
                    scanSubTitle.Visibility = ViewStates.Gone;
                    scanButton.Visibility = ViewStates.Gone;

                    // The login button takes the vendor colour instead of the fixed green used for
                    // redeeming.
                    MobileAppHelper.SetVendorButtonColour(loginButton);
                }
            }
            else // Max loyalty times reached, user can't redeem
            {
                redeemNowButton.Visibility = ViewStates.Gone;

                scanButton.Visibility = ViewStates.Gone;
                scanSubTitle.Visibility = ViewStates.Gone;

                scanUnavailableMessage.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// requestCode and resultCode are not inspected; the presence of the "loyaltyResponse"
        /// extra alone picks between a full reload and handling a scan result.
        /// </summary>
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // If no data in intent then refresh the page (we dismissed the camera)
            if (data == null || !data.HasExtra("loyaltyResponse"))
            {
                // View is the fragment's root view, the same view OnCreateView returned, so
                // setData finds the grid and text views in it again.
                setData(View);
            }
            else
            {
                string responseJson = data.GetStringExtra("loyaltyResponse");

                if (responseJson != null)
                {
                    // The scan activity returns the API response as a JSON string, and a null
                    // result is ignored.
                    ScanLoyaltyCodeApiResponse loyaltyResponse = JsonConvert.DeserializeObject<ScanLoyaltyCodeApiResponse>(responseJson);

                    if (loyaltyResponse == null)
                        return;

                    // If scan is successful (point added)
                    if (loyaltyResponse.Result == LoyaltyScanResult.Success)
                    {
                        successSfx.Start();

                        // The pluralised text turns 1 into "1 point has" and 2 into "2 points
                        // has". The grid is only rebuilt, animating just the newest stamp, once
                        // the dialog's callback runs.
                        MobileAppHelper.AlertDialog(Activity, "Point added!", $"{loyaltyResponse.PointsAdded} point{(loyaltyResponse.PointsAdded != 1 ? "s" : null)} has been added to your card.", AlertType.Success, () =>
                        {
                            // Missing counts become 0, and a PointsRequired of 0 builds an empty
                            // grid.
                            setupPointsUI(View, loyaltyResponse.PointsRequired.GetValueOrDefault(), loyaltyResponse.PointsRemaining.GetValueOrDefault(), loyaltyResponse.RewardsNotRedeemed, loyaltyResponse.MaxRepeatsReached, true);
                        });
                    }
                    // Reward unlocked
                    else if (loyaltyResponse.Result == LoyaltyScanResult.RewardUnlocked)
                    {
                        unlockRewardSfx.Start();

                        // Clear card SHARED data
                        setupPointsUI(View, loyaltyResponse.PointsRequired.GetValueOrDefault(), loyaltyResponse.PointsRequired.GetValueOrDefault(), loyaltyResponse.RewardsNotRedeemed, loyaltyResponse.MaxRepeatsReached);

                        // Show redeem reward dialog
                        showRewardDialog(loyaltyResponse, () =>
                        {
                        });
                    }
                    // No point added
                    else if (loyaltyResponse.Result == LoyaltyScanResult.Failed)
                    {
                        failureSfx.Start();

                        // Error codes are checked in this order and the first match picks the
                        // message; for max repeats, the title and text come from the server
                        // response.
                        if (loyaltyResponse.Errors.Any(x=> x == ErrorCode.Invalid_QR_Code_For_Loyalty_Program))
                        {
                            MobileAppHelper.AlertDialog(Activity, "Wrong QR code", $"You have scanned an incorrect or expired QR code.\n\nEnsure you are scanning the one that matches this loyalty program.", AlertType.Error, () =>
                            {

                            });
                        }
                        else if (loyaltyResponse.Errors.Any(x => x == ErrorCode.Loyalty_Program_Max_Daily_Scans_Reached))
                        {
                            MobileAppHelper.AlertDialog(Activity, "Daily limit reached", $"You have reached the maximum number of daily scans for this loyalty program.\n\nTry again tomorrow!", AlertType.Error, () =>
                            {

                            });
                        }
                        else if (loyaltyResponse.Errors.Any(x => x == ErrorCode.Loyalty_Program_Max_Repeats_Reached))
                        {
                            MobileAppHelper.AlertDialog(Activity, loyaltyResponse.ResultTitle, loyaltyResponse.ResultMessage, AlertType.Error, () =>
                            {

                            });
                        }
                        else
                        {
                            MobileAppHelper.AlertDialog(Activity, "Scan error", $"An error occured adding a point to your card. Please try again.", AlertType.Error, () =>
                            {

                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Show reward dialog with ok callbacks
        /// </summary>
        private void showRewardDialog(ScanLoyaltyCodeApiResponse loyaltyResponse, System.Action okCallback)
        {
            // Builds the congratulations dialog from the shared reward layout, with the title and
            // subtitle taken from the scan response rather than from loyaltyProgramResponse.
            View rewardDialog = Activity.LayoutInflater.Inflate(Resource.Layout.LoyaltyProgramRedeemRewardDialogFragment, null);

            View red = rewardDialog.FindViewById<View>(Resource.Id.red);
            red.SetBackgroundColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

            View red2 = rewardDialog.FindViewById<View>(Resource.Id.red2);
            red2.SetBackgroundColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

            TextView tvTitle = rewardDialog.FindViewById<TextView>(Resource.Id.tvTitle);
            tvTitle.Text = loyaltyResponse.CongratsTitle;

            TextView tvSubTitle = rewardDialog.FindViewById<TextView>(Resource.Id.tvSubTitle);
            tvSubTitle.Text = loyaltyResponse.Reward;

            // The dialog cannot be cancelled, so the OK button is the only way to close it.
            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(Activity).SetView(rewardDialog).SetCancelable(false);
            var dialog = dialogBuilder.Create();
            dialog.Show();

            // The buttons are looked up in the inflated layout after Show, so hiding cancel and
            // wiring OK still affect the dialog shown.
            Button cancel = rewardDialog.FindViewById<Button>(Resource.Id.cancelButton);
            cancel.Visibility = ViewStates.Gone;

            Button ok = rewardDialog.FindViewById<Button>(Resource.Id.okButton);
            ok.Click += delegate
            {
                // The callback runs before the dismiss, while the dialog is still on screen.
                okCallback();
                dialog.Dismiss();
            };
        }

        /// <summary>
        /// Show reward dialog with redeem option
        /// </summary>
        private void showRedeemRewardDialog()
        {
            // Reuses the reward layout, but the cancel button becomes a staff-only action that
            // clears the reward on the server and the OK button just closes the dialog.
            View rewardDialog = Activity.LayoutInflater.Inflate(Resource.Layout.LoyaltyProgramRedeemRewardDialogFragment, null);

            View red = rewardDialog.FindViewById<View>(Resource.Id.red);
            red.SetBackgroundColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

            View red2 = rewardDialog.FindViewById<View>(Resource.Id.red2);
            red2.SetBackgroundColor(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));

            TextView tvTitle = rewardDialog.FindViewById<TextView>(Resource.Id.tvTitle);
            tvTitle.Text = loyaltyProgram.Reward;

            TextView scanQrTextView = rewardDialog.FindViewById<TextView>(Resource.Id.scanQrTextView);
            scanQrTextView.Visibility = ViewStates.Gone;

            TextView tvSubTitle = rewardDialog.FindViewById<TextView>(Resource.Id.tvSubTitle);
            // The subtitle comes from loyaltyProgramResponse, so this dialog needs a prior
            // successful setData.
            tvSubTitle.Text = loyaltyProgramResponse.CongratsSubTitle;

            AlertDialog.Builder dialogBuilder = new AlertDialog.Builder(Activity).SetView(rewardDialog).SetCancelable(false);
            AlertDialog dialog = dialogBuilder.Create();
            dialog.Show();            

            Button cancel = rewardDialog.FindViewById<Button>(Resource.Id.cancelButton);
            // A confirm dialog comes first, and only a "Yes" runs the redemption.
            cancel.Click += (sender, args) =>
            {
                MobileAppHelper.ConfirmDialog(Activity, "STAFF ONLY: Clear Reward", "Issue and clear reward?", () =>
                {
                    // A local async function lets the API call be awaited from inside the
                    // synchronous confirm callback.
                    async void RedeemCallback()
                    {
                        // The loading overlay is hidden before the result is checked, so it is
                        // gone on both success and failure. On failure, the redeem dialog stays
                        // open.
                        MobileAppHelper.ShowLoading(Activity, true, "Redeeming...");

                        RedeemLoyaltyRewardApiResponse response = await ApiHelper.AppApiService.RedeemLoyaltyReward(
                            new RedeemLoyaltyRewardApiRequest(loyaltyProgram.UniqueID, App.Current.CurrentLatLng));

                        MobileAppHelper.ShowLoading(Activity, false);

                        if (response == null || !response.Success)
                        {
                            MobileAppHelper.ErrorDialog(Activity, AlertMessage.TryAgainLater);
                            return;
                        }

                        // RedemptionsRemaining takes the place of the unredeemed count, so the
                        // redeem button stays visible while it is still above 0.
                        setButtonStates(response.RedemptionsRemaining, response.MaxRepeatsReached);

                        // Once max repeats is reached, the program's entry is removed from the
                        // shared program list before the user is sent home.
                        if (response.MaxRepeatsReached)
                            SharedMobileHelper.API_LOYALTY_PROGRAMS_DATA.Remove(SharedMobileHelper.API_LOYALTY_PROGRAMS_DATA.FirstOrDefault(x => x.UniqueID == loyaltyProgram.UniqueID));


                        successSfx.Start();

                        // The grid is cleared and the redeem dialog is closed only after the user
                        // acknowledges this success dialog.
                        MobileAppHelper.AlertDialog(Activity, $"Reward cleared", $"Reward cleared and card has been reset.", AlertType.Success, () =>
                        {
                            // Reset Points
                            clearPointsStampedUI(View, response.MaxRepeatsReached);
                            dialog.Dismiss();

                            // Return user to home page
                            if (response.MaxRepeatsReached)
                                ((BaseNavigationActivity)Activity).NavigateHome();

                        });

                    }

                    RedeemCallback();

                }, null, "Yes", "No", AlertType.Warning);
            };

            Button ok = rewardDialog.FindViewById<Button>(Resource.Id.okButton);
            // Closing through OK makes no API call and leaves the reward pending.
            ok.Click += (sender, args) =>
            {
                dialog.Dismiss();
            };
        }

        /// <summary>
        /// Landscape hides the toolbar and stretches the video view to the screen size plus 30
        /// pixels each way. Portrait restores the toolbar, full width and a 300 dp height. The view
        /// must contain a VideoView with the video id whose layout params are
        /// LinearLayout.LayoutParams.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            BaseNavigationActivity baseNavigationActivity = (BaseNavigationActivity)Activity;

            VideoView videoView = View.FindViewById<VideoView>(Resource.Id.video);

            //change layout on rotate
            if (newConfig.Orientation == Orientation.Landscape)
            {
                baseNavigationActivity.SetToolbarVisibility(ViewStates.Gone);

                DisplayMetrics metrics = new DisplayMetrics();
                // The display metrics are already in pixels, so the landscape size needs no dp
                // conversion, unlike the 300 dp portrait height.
                Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
                int height = metrics.HeightPixels;
                int width = metrics.WidthPixels;

                LinearLayout.LayoutParams parameters = (LinearLayout.LayoutParams)videoView.LayoutParameters;
                parameters.Width = width + 30;
                parameters.Height = height + 30;
                videoView.LayoutParameters = parameters;
            }
            else if (newConfig.Orientation == Orientation.Portrait)
            {
                baseNavigationActivity.SetToolbarVisibility(ViewStates.Visible);

                LinearLayout.LayoutParams parameters = (LinearLayout.LayoutParams)videoView.LayoutParameters;
                parameters.Width = ViewGroup.LayoutParams.MatchParent;
                parameters.Height = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 300, Resources.DisplayMetrics);
                videoView.LayoutParameters = parameters;
            }
        }
    }
}
