/*
 * Text colours as mutable, fully opaque static fields; danger, secondary and success text share
 * RGB with the matching icon colours, yet each is its own field to change.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class TextColors
    {
        public static Color DangerTextColor = Color.FromArgb(220, 53, 59);

        public static Color PrimaryButtonTextColor = Color.FromArgb(255, 255, 255);

        public static Color PrimaryTextColor = Color.FromArgb(200, 200, 200);

        public static Color SecondaryTextColor = Color.FromArgb(112, 112, 112);

        public static Color SecondaryTitleTextColor = Color.FromArgb(155, 155, 155);

        public static Color SuccessTextColor = Color.FromArgb(63, 137, 64);
    }
}
