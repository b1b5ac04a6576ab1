/*
 * Formats durations, amounts, quantities and day counts as text using the invariant culture. Each
 * result then has its comma group separator swapped for an apostrophe, so 1234.5 as an amount
 * reads "1'234.50".
 */
using System;
using System.Globalization;

namespace WelvaVan.DataObjects
{
    public static class DataObjectsHelper
    {
        /// <summary>
        /// PriceFormat always shows two decimals and the NoDecimals pattern rounds to whole
        /// numbers, so 1234.6 gives "1'235". The "##" patterns drop trailing zeros, so 2.50 gives
        /// "2.5".
        /// </summary>
        public const string PriceFormat = "#,##0.00";
        public const string PriceFormatNoDecimals = "#,##0";
        public const string QuantityFormat = "#,##0.##";
        public const string DayFormat = "#,##0.##";

        /// <summary>
        /// Hours come from TotalHours truncated toward zero, so days fold into hours and seconds
        /// are dropped; 26 h 7 min gives "26:07". The sign is tested separately, so minus 30 min
        /// gives "-0:30" and minus 30 seconds gives "-0:00".
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            return ((timeSpan.TotalHours < 0) || (timeSpan.Minutes < 0) ? "-" : string.Empty) + ((int)Math.Abs(Math.Truncate(timeSpan.TotalHours))).ToString(CultureInfo.InvariantCulture) + ":" + (Math.Abs(timeSpan.Minutes).ToString(CultureInfo.InvariantCulture).PadLeft(2, '0')).Replace(",", "'");
        }
        /// <summary>
        /// Uses the same layout as FormatTimeSpan, but zero and positive spans get "+", so a zero
        /// span gives "+0:00".
        /// </summary>
        public static string FormatTimeSpanPlusMinus(TimeSpan timeSpan)
        {
            return ((timeSpan.TotalHours < 0) || (timeSpan.Minutes < 0) ? "-" : "+") + ((int)Math.Abs(Math.Truncate(timeSpan.TotalHours))).ToString(CultureInfo.InvariantCulture) + ":" + (Math.Abs(timeSpan.Minutes).ToString(CultureInfo.InvariantCulture).PadLeft(2, '0')).Replace(",", "'");
        }
        /// <summary>
        /// Shows total hours as a decimal with one or two places, so 1 h 20 min gives "1.33" and
        /// 1234 h 30 min gives "1'234.5".
        /// </summary>
        public static string FormatTimeSpanDecimals(TimeSpan timeSpan)
        {
            return timeSpan.TotalHours.ToString("#,##0.0#", CultureInfo.InvariantCulture).Replace(",", "'");
        }
        public static string FormatAmount(decimal amount)
        {
            return amount.ToString(PriceFormat, CultureInfo.InvariantCulture).Replace(",", "'");
        }
        public static string FormatAmountNoDecimals(decimal amount)
        {
            return amount.ToString(PriceFormatNoDecimals, CultureInfo.InvariantCulture).Replace(",", "'");
        }
        /// <summary>
        /// Only amounts above zero get an added "+". Zero gives "0.00", and -5 gives "-5.00" with
        /// the sign coming from the number format itself.
        /// </summary>
        public static string FormatAmountPlusMinus(decimal amount)
        {
            return ((amount > 0) ? "+" : String.Empty) + amount.ToString(PriceFormat, CultureInfo.InvariantCulture).Replace(",", "'");
        }
        public static string FormatAmountPlusMinusNoDecimals(decimal amount)
        {
            return ((amount > 0) ? "+" : String.Empty) + amount.ToString(PriceFormatNoDecimals, CultureInfo.InvariantCulture).Replace(",", "'");
        }
        public static string FormatQuantity(decimal quantity)
        {
            return quantity.ToString(QuantityFormat, CultureInfo.InvariantCulture).Replace(",", "'");
        }
        public static string FormatDays(decimal days)
        {
            return days.ToString("#,##0.##", CultureInfo.InvariantCulture).Replace(",", "'");
        }
    }
}
