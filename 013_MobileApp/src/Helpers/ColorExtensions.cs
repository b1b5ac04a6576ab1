/*
 * Converts a Forms color to an #AARRGGBB hex string.
 */
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public static class ColorExtensions
    {
        public static string ToHex(this Color color)
        {
            int red = (int) (color.R * 255);
            int green = (int) (color.G * 255);
            int blue = (int) (color.B * 255);
            int alpha = (int) (color.A * 255);
            // Each channel from 0 to 1 is scaled to 0–255 and truncated; opaque red gives
            // #FFFF0000.
            string hex = $"#{alpha:X2}{red:X2}{green:X2}{blue:X2}";

            return hex;
        }
    }
}
