/*
 * Colours for danger, success and warning toast messages, as mutable, fully opaque static fields.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class ToastColors
    {
        public static Color DangerToastColor = Color.FromArgb(220, 53, 69);

        public static Color SuccessToastColor = Color.FromArgb(76, 176, 80);

        public static Color WarningToastColor = Color.FromArgb(255, 151, 0);
    }
}
