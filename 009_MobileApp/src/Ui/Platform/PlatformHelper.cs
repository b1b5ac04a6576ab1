/*
 * Resolves local image file names per platform and wraps them as file image sources. Every Picture
 * and PictureName overload funnels into the five-argument PictureName. That method optionally
 * switches to "_white" variants for dark backgrounds, then either picks an iOS name suffixed by
 * screen height or lets DeviceOnPlatform choose among the three names.
 */
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui.Platform
{
    public static class PlatformHelper
    {
        public static ImageSource Picture(string baseName, Color? backgroundColor = null)
        {
            return ImageSource.FromFile(PictureName(baseName, backgroundColor));
        }

        public static ImageSource Picture(string iosBaseName, string androidBaseName, string winPhoneBaseName, Color? backgroundColor = null)
        {
            return ImageSource.FromFile(PictureName(iosBaseName, androidBaseName, winPhoneBaseName, backgroundColor));
        }

        public static ImageSource Picture(string iosBaseName, string androidBaseName, string winPhoneBaseName, bool iosSizeCheck, Color? backgroundColor = null)
        {
            return ImageSource.FromFile(PictureName(iosBaseName, androidBaseName, winPhoneBaseName, iosSizeCheck, backgroundColor));
        }

        public static string PictureName(string baseName, bool iosSizeCheck, Color? backgroundColor = null)
        {
            return PictureName(baseName, baseName, baseName, iosSizeCheck, backgroundColor);
        }

        public static string PictureName(string baseName, Color? backgroundColor = null)
        {
            return PictureName(baseName, false, backgroundColor);
        }

        public static string PictureName(string iosBaseName, string androidBaseName, string winPhoneBaseName, bool iosSizeCheck, Color? backgroundColor = null)
        {
            // With no background colour the names are used unchanged.
            if (backgroundColor.HasValue)
            {
                // Luminosity is the colour's lightness from 0 to 1; below 0.6 every name gets the
                // "_white" suffix. For example, "close" on black (0) becomes "close_white", while
                // on white (1) it stays "close".
                if (backgroundColor.Value.Luminosity < 0.6)
                {
                    iosBaseName += "_white";
                    androidBaseName += "_white";
                    winPhoneBaseName += "_white";
                }
            }

            // Height-specific names are used only when requested and only when running on iOS;
            // elsewhere the size check is ignored.
            if (iosSizeCheck && Device.RuntimePlatform == Device.iOS)
            {
                return IOsPicture(iosBaseName);
            }
            else
            {
                // The third platform needs a relative path with folder and extension, so "round"
                // becomes "Images/round.png", while the other two names stay bare.
                return UiHelper.DeviceOnPlatform<string>(iosBaseName, androidBaseName, "Images/" + winPhoneBaseName + ".png");
            }
        }

        public static string PictureName(string iosBaseName, string androidBaseName, string winPhoneBaseName, Color? backgroundColor = null)
        {
            return PictureName(iosBaseName, androidBaseName, winPhoneBaseName, false, backgroundColor);
        }

        private static string IOsPicture(string iosBaseName)
        {
            // The screen height is compared against thresholds from largest to smallest and the
            // first match picks the suffix. For example, a height of 700 falls through to 667 and
            // gives "name-667h", and anything under 568 keeps the bare name.
            var height = UiHelper.DeviceHeight;

            //https://www.paintcodeapp.com/news/ultimate-guide-to-iphone-resolutions
            //x2
            //x3
            if (height >= 812)
            {
                //iphone X
                return iosBaseName + "-2436h";
            }
            else if (height >= 736)
            {
                //iphone 6 plus
                return iosBaseName + "-736h";
            }
            else if (height >= 667)
            {
                //iphone 6
                return iosBaseName + "-667h";
            }
            else if (height >= 568)
            {
                //iphone 5
                return iosBaseName + "-568h";
            }
            else
            {
                //iphone 4
                return iosBaseName;
            }
        }
    }
}
