/*
 * Turns style strings into Xamarin.Forms values: text size names become a NamedSize and then a
 * per-platform size, and color strings become a Color. Both size methods start from TextSizeNamed
 * and Device.GetNamedSize before their own adjustments.
 */
using System;
using System.Globalization;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public static class DesignStyleHelper
    {
        /// <summary>
        /// Matching is exact and case-sensitive; null, "Default" or any other string falls to
        /// NamedSize.Default.
        /// </summary>
        public static NamedSize TextSizeNamed(string textSize)
        {
            switch (textSize)
            {
                case "Micro":
                    return NamedSize.Micro;

                case "Small":
                    return NamedSize.Small;

                case "Medium":
                    return NamedSize.Medium;

                case "Large":
                    return NamedSize.Large;

                default:
                    return NamedSize.Default;
            }
        }

        public static double TextSizePlatform(string textSize, Type targetElementType)
        {
            var size = TextSizeNamed(textSize);
            var platformSize = Device.GetNamedSize(size, targetElementType);
            switch (Device.RuntimePlatform)
            {
                case Device.UWP:
                    // On UWP a Default size loses 2 and any other named size loses 6.
                    platformSize -= size == NamedSize.Default ? 2 : 6;
                    break;
                case Device.Android:
                    // NamedSize values run Default 0, Micro 1, Small 2, Medium 3, Large 4, so
                    // Micro loses 0 and Large loses 3.
                    platformSize -= size == NamedSize.Default ? 0 : (int) size - 1; // Shift from device size to standard size
                    var standardSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                    // Worked: if the default Label size is 16, then 14/16 = 0.875 and the factor
                    // is 1 - 0.125 × 1.4 = 0.825, so 18 becomes Math.Round(14.85) = 15; a default
                    // of 14 gives a factor of 1.
                    var adjustFactor = 1 - ((1 - (14 / standardSize)) * 1.4);
                    platformSize = Math.Round(platformSize * adjustFactor);
                    break;
                case Device.iOS:
                    // Same shift as Android, except that Default loses 2 instead of 0.
                    platformSize -= size == NamedSize.Default ? 2 : (int) size - 1; // Shift from device size to standard size
                    var standardSize2 = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                    // Worked: with a default Label size of 17 the factor is 19/17 ≈ 1.118, so 15
                    // becomes Math.Round(16.76) = 17.
                    var adjustFactor2 = 19 / standardSize2;
                    platformSize = Math.Round(platformSize * adjustFactor2);
                    break;
            }

            return platformSize;
        }

        /// <summary>
        /// Applies only the UWP shift, then hands the size to UiHelper.FontSizeIdiom instead of the
        /// Android and iOS scaling.
        /// </summary>
        public static double TextSizePlatformIdiom(string textSize, Type targetElementType)
        {
            var size = TextSizeNamed(textSize);
            var platformSize = Device.GetNamedSize(size, targetElementType);
            switch (Device.RuntimePlatform)
            {
                case Device.UWP:
                    platformSize -= size == NamedSize.Default ? 2 : 6;
                    break;
            }
            
            platformSize = UiHelper.FontSizeIdiom(platformSize);

            return platformSize;
        }
        
        /// <summary>
        /// Extension method: null, empty and "0" give black, "rgba(" and "rgb(" forms are parsed by
        /// hand, and anything else goes to Color.FromHex.
        /// </summary>
        public static Color ConvertFromHex(this string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return Color.Black;
                }

                if (text == "0")
                {
                    return Color.Black;
                }

                if (text.StartsWith("rgba("))
                {
                    var l = text.Substring("rgba(".Length);
                    // Drops the last character, which is expected to be the closing parenthesis.
                    l = l.Substring(0, l.Length - 1);
                    var ll = l.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    // Alpha is a 0 to 1 fraction, read with the invariant culture and scaled to 0
                    // to 255, so "rgba(255,0,0,0.5)" gives Math.Round(127.5) = 128.
                    return Color.FromRgba(int.Parse(ll[0]), int.Parse(ll[1]), int.Parse(ll[2]),
                        (int) Math.Round(double.Parse(ll[3], CultureInfo.InvariantCulture) * 255));
                }

                if (text.StartsWith("rgb("))
                {
                    var l = text.Substring("rgb(".Length);
                    l = l.Substring(0, l.Length - 1);
                    var ll = l.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    return Color.FromRgb(int.Parse(ll[0]), int.Parse(ll[1]), int.Parse(ll[2]));
                }

                return Color.FromHex(text);
            }
            catch (FormatException)
            {
                // Only a FormatException is turned into black here.
                return Color.Black;
            }
        }
    }
}
