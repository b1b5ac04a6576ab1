using System;

namespace MobileApp.Common.Extensions
{
    /// <summary>
    /// Extensions for double values.
    /// </summary>
    public static class DoubleExtensions
    {
        /// <summary>
        /// Returns a result limited to or clamped to a range.
        /// </summary>
        /// <param name="self">The original double.</param>
        /// <param name="min">Minimum.</param>
        /// <param name="max">Max.</param>
        /// <returns> The result.</returns>
        public static double Clamp(this double self, double min, double max) => Math.Min(max, Math.Max(self, min));
    }
}
