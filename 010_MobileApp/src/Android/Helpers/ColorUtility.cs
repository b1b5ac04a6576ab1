/*
 * Changes how light or dark a color is by multiplying its HSL luminosity by amount, using
 * System.Drawing and HSLColor. The result is opaque because Color.Rgb drops alpha.
 */
using Android.Graphics;

namespace MobileApp.Android.Helpers
{
    public static class ColorUtility
    {
        public static Color Luminosity(Color color, double amount)
        {
            var monoColor = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            var hSLColor = new HSLColor(monoColor);
            hSLColor.Luminosity = hSLColor.Luminosity * (amount);
            var manipulatedColor = (System.Drawing.Color)hSLColor;
            return Color.Rgb(manipulatedColor.R, manipulatedColor.G, manipulatedColor.B);
        }
    }
}
