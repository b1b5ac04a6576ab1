using System;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Specific.Ui
{
    /// <summary>
    /// Every member is an expression-bodied property, so each read is evaluated afresh and picks up
    /// whichever design content is loaded at that moment.
    /// </summary>
    public static class SpecificUiConstants
    {
        public static Color DefaultBackgroundColor => Color.White;
        public static bool SplashScreenFillScreen => true;
        public static string DefaultStatusbarColor => "#999999";

        // eg "sans-serif-condensed" or "robotobold.ttf"
        public static Tuple<string, string> AppTypeface => UiHelper.BuildTypeFace(LogicState.CurrentDataContent
            ?.DesignStyle?.Font);

        /// <summary>
        ///     The name of the font from the current design style, can also say "robotobold.ttf" if you have that in your
        ///     assets folder or "sans-serif-condensed" for android system font etc
        /// </summary>
        public static string DefaultLabelFont => !string.IsNullOrEmpty(LogicState.CurrentDataContent?.DesignStyle?.Font)
            ? LogicState.CurrentDataContent.DesignStyle.Font
            : null;

        /// <summary>
        /// Falls back to null when no design font is set, which leaves the platform default font in
        /// place.
        /// </summary>
        public static string DefaultButtonFont => !string.IsNullOrEmpty(LogicState.CurrentDataContent?.DesignStyle?.Font)
            ? LogicState.CurrentDataContent.DesignStyle.Font
            : null;

        public static bool ParametersLabelUppercase => false;

        /// <summary>
        /// iOS only
        /// Leave blank to use the "Back" text or set a custom text
        /// </summary>
        public static string CustomBackButtonText => string.Empty;

        /// <summary>
        /// Sizes are looked up by named size for Label on the running platform, so the result
        /// varies by platform.
        /// </summary>
        public static double CareListTitleTextSize => DesignStyleHelper.TextSizePlatform("Large", typeof(Label));
        public static double ListItemTitleTextSize => DesignStyleHelper.TextSizePlatform("Medium", typeof(Label));
        public static double ListItemSubtitleTextSize => DesignStyleHelper.TextSizePlatform("Small", typeof(Label));
        public static double ListItemOptionalInfoTextSize => DesignStyleHelper.TextSizePlatform("Small", typeof(Label));

        /// <summary>
        /// Scales a 55 base height by the font scale factor and rounds; with a factor of 1.2 this
        /// gives 66.
        /// </summary>
        public static int ButtonHeight => (int) Math.Round(55f * UiHelper.FontScaleFactor());
        public static int ContactPageSpacing => 20;

        public static int MapPinHeight => 30;
        public static int MapPinContentThumbnailWidth => 32;
    }
}
