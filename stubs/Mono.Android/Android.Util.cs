// Stand-in for Mono.Android's Android.Util namespace: the log (to standard error), display metrics of the
// stand-in screen and unit conversion.
using System;

namespace Android.Util
{
    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }

    public static class Log
    {
        /// <summary>
        /// Always returns 0, whereas the real Log methods return the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string message)
        {
            Console.Error.WriteLine($"{level}/{tag}: {message}");
            return 0;
        }
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));
        public static int Info(string tag, string format, params object[] args) => Write("I", tag, string.Format(format, args));
        public static int Error(string tag, string format, params object[] args) => Write("E", tag, string.Format(format, args));
        public static int Warn(string tag, string format, params object[] args) => Write("W", tag, string.Format(format, args));
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new instance here already describes a 360 by 640 screen at density 1, so Dip and Sp
        /// equal pixels; real fields start at zero.
        /// </summary>
        public float Density { get; set; } = 1f;
        public float ScaledDensity { get; set; } = 1f;
        public int DensityDpi { get; set; } = 160;
        public int WidthPixels { get; set; } = 360;
        public int HeightPixels { get; set; } = 640;
        public float Xdpi { get; set; } = 160f;
        public float Ydpi { get; set; } = 160f;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
            ComplexUnitType.In => value * metrics.Xdpi,
            ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
            _ => value,
        };
        public int Data { get; set; }
    }

    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }
}
