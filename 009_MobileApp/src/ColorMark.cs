/*
 * Turns a mark into a display color: null gives opaque black, and otherwise limits at 2.5, 3.5 and
 * 4.5 pick one of four colors.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public static class ColorMark
    {
        public static Color GetColor(int? mark)
        {
            if (mark == null) return Color.FromRgba(0, 0, 0, 255);
            // The int widens to double, so a mark of 3 lands in the band from 2.5 up to 3.5.
            return GetMarkColor((int) mark);
        }

        public static Color GetMarkColor(this double mark)
        {
            if (mark < 2.5) return Color.FromHex("#ffb6c1");
            if (mark >= 2.5 && mark < 3.5) return Color.FromHex("#f0e68c");
            if (mark >= 3.5 && mark < 4.5) return Color.FromHex("#87ceeb");
            return Color.FromHex("#98fb98");
        }
    }
}
