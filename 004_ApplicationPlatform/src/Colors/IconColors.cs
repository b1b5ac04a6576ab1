/*
 * Icon colours as mutable, fully opaque static fields; the danger, secondary and success values
 * match the TextColors fields with the same prefixes.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class IconColors
    {
        public static Color DangerIconColor = Color.FromArgb(220, 53, 59);

        public static Color PrimaryIconColor = Color.FromArgb(255, 255, 255);

        public static Color SecondaryIconColor = Color.FromArgb(112, 112, 112);

        public static Color SuccessIconColor = Color.FromArgb(63, 137, 64);
    }
}
