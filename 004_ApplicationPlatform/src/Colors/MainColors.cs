/*
 * Core accent colours as mutable, fully opaque static fields; CheckColor has the same RGB as
 * TaskColors.GreenTaskColor, and PrimaryColor matches the primary button background.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class MainColors
    {
        public static Color CheckColor = Color.FromArgb(70, 140, 86);

        public static Color PrimaryColor = Color.FromArgb(26, 126, 179);

        public static Color SaturatedPrimaryColor = Color.FromArgb(84, 159, 198);

        public static Color UncheckColor = Color.FromArgb(25, 65, 92);

        public static Color UncheckColorInForm = Color.FromArgb(199, 199, 199);
    }
}
