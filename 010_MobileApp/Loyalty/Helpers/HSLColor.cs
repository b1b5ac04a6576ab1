/*
 * Holds a colour as hue, saturation and luminosity scaled to 0..1. Luminosity can be changed
 * within that range, and the explicit cast turns the colour back into an opaque RGB Color using
 * the standard HSL-to-RGB formula.
 */
using System;

namespace MobileApp.Android.Helpers
{
    /// <summary>A colour as hue, saturation and luminosity (each 0..1), converted from and to System.Drawing.Color.</summary>
    public class HSLColor
    {
        double hue, saturation, luminosity;

        public HSLColor(System.Drawing.Color color)
        {
            // GetHue returns degrees from 0 to 360; dividing by 360 scales this to 0..1 so the
            // ±1/3 channel offsets line up.
            hue = color.GetHue() / 360.0;
            saturation = color.GetSaturation();
            luminosity = color.GetBrightness();
        }

        /// <summary>
        /// Out-of-range values are clamped: 1.3 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public double Luminosity { get => luminosity; set => luminosity = Math.Max(0, Math.Min(1, value)); }

        public static explicit operator System.Drawing.Color(HSLColor c)
        {
            double r = c.luminosity, g = c.luminosity, b = c.luminosity;
            // With zero saturation the colour is a grey, and all three channels equal the
            // luminosity.
            if (c.saturation > 0)
            {
                var q = c.luminosity < 0.5 ? c.luminosity * (1 + c.saturation) : c.luminosity + c.saturation - c.luminosity * c.saturation;
                var p = 2 * c.luminosity - q;
                r = Channel(p, q, c.hue + 1.0 / 3);
                g = Channel(p, q, c.hue);
                b = Channel(p, q, c.hue - 1.0 / 3);
            }
            // The alpha channel is not carried over, because the three-argument FromArgb always
            // yields an opaque colour.
            return System.Drawing.Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }

        static double Channel(double p, double q, double t)
        {
            // Wraps t back into 0..1 so that hue ± 1/3 stays in range; for example, hue 0.1 minus
            // 1/3 becomes about 0.767.
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }
    }
}
