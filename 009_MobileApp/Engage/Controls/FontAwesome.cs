/*
 * Holds the icon glyph strings that labels show as text. Each constant is a single character that
 * draws as its icon only in a label whose font supplies it.
 */
namespace MobileApp
{
    /// <summary>The Font Awesome (4) glyphs the pages show in labels whose FontFamily is "FontAwesome".</summary>
    public static class FontAwesome
    {
        /// <summary>
        /// These are const, so their values are copied into calling code at build time, and
        /// changing one means rebuilding the callers.
        /// </summary>
        public const string FAArrowLeft = "\uf060";
        public const string FABarChartO = "\uf080";
        public const string FABell = "\uf0f3";
        public const string FACCAmex = "\uf1f3";
        public const string FACCDiners = "\uf24c";
        public const string FACCMasterCard = "\uf1f1";
        public const string FACCVisa = "\uf1f0";
        public const string FACircle = "\uf111";
        public const string FACreditCard = "\uf09d";
        public const string FAFileTextO = "\uf0f6";
        public const string FAHome = "\uf015";
        public const string FAMoney = "\uf0d6";
        public const string FAPhoneSquare = "\uf098";
        public const string FASignOut = "\uf08b";
        public const string FATachometer = "\uf0e4";
        public const string FAUser = "\uf007";
        public const string FAUsers = "\uf0c0";
    }
}
