/*
 * Background colours for the app, kept as public static System.Drawing.Color fields. Each is built
 * with the three-argument FromArgb, so it is fully opaque. The fields are not readonly, so
 * assigning one changes the colour for every later reader.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class BackgroundColors
    {
        public static Color AuxiliarButtonBackgroundColor = Color.FromArgb(72, 72, 72);

        public static Color CardBackgroundColor = Color.FromArgb(42, 45, 44);

        public static Color CardEdgeBackgroundColor = Color.FromArgb(52, 52, 52);

        public static Color DisabledButtonBackgroundColor = Color.FromArgb(42, 77, 95);

        public static Color IndicatorCircleBackgroundColor = Color.FromArgb(72, 72, 72);

        public static Color InputBackgroundColor = Color.FromArgb(36, 36, 36);

        public static Color PopupBackgroundColor = Color.FromArgb(48, 48, 48);

        public static Color PrimaryBackgroundColor = Color.FromArgb(35, 35, 35);

        /// <summary>
        /// This has the same RGB as MainColors.PrimaryColor, but it is a separate field, so
        /// changing one leaves the other as it was.
        /// </summary>
        public static Color PrimaryButtonBackgroundColor = Color.FromArgb(26, 126, 179);

        public static Color PrimaryContainerBackgroundColor = Color.FromArgb(36, 36, 36);

        public static Color SecondaryBackgroundColor = Color.FromArgb(48, 48, 48);

        public static Color SecondaryContainerBackgroundColor = Color.FromArgb(57, 57, 57);
    }
}
