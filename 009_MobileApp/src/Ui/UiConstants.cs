/*
 * Shared UI values: delays that are 50 on iOS and larger elsewhere, text sizes taken from the
 * platform's named sizes and converted to int, padding presets, button brand colours, GPS decimal
 * counts and layout limits.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui
{
    public static class UiConstants
    {
        public static int DelayForUiAnimation
        {
            get
            {
                // Android and other platforms wait 500 and iOS 50; PageBase passes this value to
                // the API queue for delayed calls.
                return Device.RuntimePlatform == Device.iOS ? 50 : 500;
            }
        }
        public static int DelayForUiAnimationApiCall
        {
            get
            {
                return Device.RuntimePlatform == Device.iOS ? 50 : 200;
            }
        }
        public static int DelayForUiAnimationMiddleLong
        {
            get
            {
                return Device.RuntimePlatform == Device.iOS ? 50 : 350;
            }
        }
        public static int DelayForUiAnimationLong
        {
            get
            {
                return Device.RuntimePlatform == Device.iOS ? 50 : 500;
            }
        }
        public static int DefaultTextSize
        {
            get
            {
                // Convert.ToInt32 rounds the platform size to the nearest integer, with ties going
                // to the even number, so 14.5 becomes 14 and 15.5 becomes 16.
                return System.Convert.ToInt32(DesignStyleHelper.TextSizePlatform("Default", typeof(Label)));
            }
        }
        public static int LargeTextSize
        {
            get
            {
                return System.Convert.ToInt32(DesignStyleHelper.TextSizePlatform("Large", typeof(Label)));
            }
        }
        public static int SmallTextSize
        {
            get
            {
                return System.Convert.ToInt32(DesignStyleHelper.TextSizePlatform("Small", typeof(Label)));
            }
        }
        /// <summary>
        /// A new Thickness is built on each read: 5 left and right, 2 top and bottom.
        /// </summary>
        public static Thickness DefaultTextPadding { get { return new Thickness(5, 2, 5, 2); } }
        /// <summary>
        /// UiHelper.DeviceOnPlatform picks one of the three paddings for the running platform.
        /// </summary>
        public static Thickness DefaultEntryPadding { get { return UiHelper.DeviceOnPlatform(new Thickness(5, 5, 5, 5), new Thickness(5, 0, 5, 0), new Thickness(5, 2, 5, 2)); } }

        public const string FacebookButtonBackgroundColor = "#3b5998";
        public const string FacebookButtonTextColor = "#ffffff";

        public const string GoogleButtonBackgroundColor = "#d62d20";
        public const string GoogleButtonTextColor = "#ffffff";

        public const int GpsPositionStableDecimals = 3;
        public const int GpsPositionRoundedDecimals = 5;

        public const int EstimatedTitleInBarSigns = 25;

        public const double LiminosityLimitForNightMode = 0.600;

        /// <summary>
        /// Room to leave below the content for the system's bar (LogicHelper.SafeAreaInsetsBottom), none when
        /// the caller ignores it.
        /// </summary>
        public static int SafeBottomArea(bool ignoreSafeArea) => ignoreSafeArea ? 0 : MobileApp.Logic.LogicHelper.SafeAreaInsetsBottom;
    }
}
