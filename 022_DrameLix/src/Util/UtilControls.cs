namespace DrameLix.Util
{
    using Microsoft.Maui.Graphics;

    public static class UtilControls
    {
        /// <summary>
        /// Controleert of kleur ingevuld is.
        /// </summary>
        public static bool IsColorFilledIn(Color color)
        {
            // Treats -1 in any channel as the marker for an unset colour.
            return color.Red != -1 && color.Green != -1 && color.Blue != -1 && color.Alpha != -1;
        }
    }
}
