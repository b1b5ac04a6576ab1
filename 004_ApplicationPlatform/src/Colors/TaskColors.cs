/*
 * One fully opaque colour per task colour, as mutable static fields, whose names line up with the
 * Gray, Blue, Green, Yellow, Orange and Red values that TaskHelpers.GetColorAndDays returns.
 */
using System.Drawing;

namespace Application.Platform.Colors
{
    public static class TaskColors
    {
        public static Color BlueTaskColor = Color.FromArgb(8, 76, 119);

        public static Color GrayTaskColor = Color.FromArgb(138, 138, 138);

        public static Color GreenTaskColor = Color.FromArgb(70, 140, 86);

        public static Color OrangeTaskColor = Color.FromArgb(220, 93, 55);

        public static Color RedTaskColor = Color.FromArgb(174, 55, 48);

        public static Color YellowTaskColor = Color.FromArgb(234, 203, 52);
    }
}
