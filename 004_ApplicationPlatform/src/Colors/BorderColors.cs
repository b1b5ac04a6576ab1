/*
 * Border and separator colours as mutable, fully opaque static fields; LineSpacingBorderColor has
 * the same RGB as MainColors.PrimaryColor.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class BorderColors
    {
        public static Color BoxViewSeparatorColor = Color.FromArgb(112, 112, 112);

        public static Color DangerBorderColor = Color.FromArgb(180, 19, 15);

        public static Color LineSpacingBorderColor = Color.FromArgb(26, 126, 179);

        public static Color SuccessBorderColor = Color.FromArgb(63, 137, 64);
    }
}
