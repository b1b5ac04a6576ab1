/*
 * Holds string constants for drawing icons: three font family names, and one-character glyph
 * strings that are shown in a label or button using one of those families.
 */
namespace MobileApp.Ui.Helpers
{
    /// <summary>
    /// List of font awesome icons
    /// </summary>
    public static class FontIcon
    {
        public const string FontFamilyIconBrand = "FA-Brand";
        public const string FontFamilyIconRegular = "FA-Regular";
        public const string FontFamilyIconSolid = "FA-Solid";
        /// <summary>
        /// Because these are const, their values are copied into calling assemblies at compile
        /// time, so changing one means rebuilding its users.
        /// </summary>
        public const string FontIconSolidCalendarDays = "\uf073";
        public const string FontIconSolidChevronLeft = "\u3008";
        public const string FontIconSolidChevronRight = "\u3009";
        public const string FontIconSolidCheck = "\u2713";
        public const string FontIconSolidExpand = "\uf065";
        public const string FontIconSolidEye = "\uf06e";
        public const string FontIconSolidEyeSlash = "\uf070";
        public const string FontIconSolidUpRightAndDownLeftFromCenter = "\uf424";
        public const string FontIconSolidDownLeftAndUpRightToCenter = "\uf422";
        public const string FontIconSolidXmark = "\u00d7";
    }
}
