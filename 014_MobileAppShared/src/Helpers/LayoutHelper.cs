using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Shared.Helpers
{
    /// <summary>
    /// Handles the layout adjustments for devices with an aspect ratio greater than 16:9
    /// </summary>
    public static class LayoutHelper
    {
        public static double VerticalAspectMultiplier { get; set; } = 1;
        public static double VerticalMultiplierZeroBased { get; set; } = 0;
        public static double VerticalMultiplier { get; set; } = 1;
        public static bool IsLessThan16By9Aspect { get; set; } = false;



        /// <summary>
        /// Runs once on first access to the class, so the values reflect the main display at that
        /// moment and are never recalculated.
        /// </summary>
        static LayoutHelper()
        {
            VerticalAspectMultiplier = CalculateVerticalAspectMultiplier();
            // Stretches the small aspect step into a larger scale: 1.15 becomes 2.5, 1.2 becomes
            // 3, 1.3 becomes 4, 1.6 becomes 7, and 1.0 stays 1. The zero-based value subtracts 1,
            // so 1.15 gives 1.5.
            VerticalMultiplier = (VerticalAspectMultiplier * 10.0) - 9.0;
            VerticalMultiplierZeroBased = VerticalMultiplier - 1.0;
        }

        private static double CalculateVerticalAspectMultiplier()
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;

            var unscaledHeight = displayInfo.Height;

            var aspectRatio = unscaledHeight / displayInfo.Width;

            //On some devices the reported aspect ratio is not exact.
            //Reduce the ratio down to a :9 (ignoring the :16)
            var unit = displayInfo.Width / 9.0;
            // Example: 1080 × 2220 gives unit 120 and factor 18.5, i.e. "18.5:9", which counts as
            // exact. 1080 × 2100 gives "17.5:9". A whole factor such as 18 formats without a dot,
            // so no height is added.
            var factor = unscaledHeight / unit;
            var asRatio = $"{Math.Round(factor, 1)}:{9}";
            //The navigation bar takes about 1/2 inch of the height, so if the ratio
            //is not exact, add it back.
            if (!asRatio.Contains(".5") && asRatio.Contains("."))
            {
                // Example: at density 3 this adds 144 pixels before the ratio is recalculated.
                unscaledHeight += (0.5 * 96 * displayInfo.Density);
                aspectRatio = unscaledHeight / displayInfo.Width;
            }

            // Checked from tallest to shortest. Ratios from 14:9 up to 16:9 inclusive fall through
            // to 1.0.
            if (aspectRatio > 19.0 / 9.0)
                return 1.3;

            else if (aspectRatio > 2)
                return 1.2;

            else if (aspectRatio > 16.0 / 9.0)
                return 1.15;

            else if (aspectRatio < 14.0 / 9.0)
            {
                IsLessThan16By9Aspect = true;
                return DeviceInfo.Idiom == DeviceIdiom.Tablet ? 2.0 : 1.6;
            }

            else
                return 1.0;
        }

        public static string ApplyFontToHtml(string html)
        {
            var content = $"<div style='font-family:arial, helvetica'>{html}</div>";

            return content;
        }
    }
}
